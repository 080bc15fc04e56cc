using System;

namespace Valbeza.IO.IOCustomExceptions
{
    /// <summary>The file is used by another process.</summary>
    public class FileIsUsedByAnotherProcessException : Exception
    {
        public FileIsUsedByAnotherProcessException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
