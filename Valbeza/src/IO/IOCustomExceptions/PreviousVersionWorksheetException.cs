using System;

namespace Valbeza.IO.IOCustomExceptions
{
    /// <summary>The worksheet was written by an older version of the program and must be converted first.</summary>
    public class PreviousVersionWorksheetException : Exception
    {
        public PreviousVersionWorksheetException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
