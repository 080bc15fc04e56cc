using System;

namespace Valbeza.IO.IOCustomExceptions
{
    /// <summary>The file is not a worksheet of a format this program reads.</summary>
    public class IncompatibleFormatWorksheetException : Exception
    {
        public IncompatibleFormatWorksheetException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
