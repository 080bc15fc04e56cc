using System;
using System.Collections.Generic;

namespace Valbeza.Services
{
    /// <summary>The main program's exception logger: its logs list the documents open at the time.</summary>
    public interface IPrimeExceptionLogger : IExceptionLogger
    {
        /// <summary>Gives the paths of the open documents when a log is written.</summary>
        Func<IEnumerable<string>> OpenFilesListGetter { get; set; }
    }
}
