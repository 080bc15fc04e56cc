using System;
using System.Collections.Generic;

namespace Valbeza.Services
{
    /// <summary>Writes exceptions to a log file and tells where.</summary>
    public interface IExceptionLogger
    {
        /// <summary>The folder of the log files; null for the default folder.</summary>
        string LogFolder { get; set; }

        /// <summary>The program part named in the log's name and header.</summary>
        string SubProduct { get; set; }

        /// <summary>Logs the exception; the log file's path, or null when none could be written.</summary>
        string LogException(Exception exception);

        /// <summary>Logs the exceptions in one file; its path, or null when none could be written.</summary>
        string LogExceptions(IEnumerable<Exception> exceptions);
    }
}
