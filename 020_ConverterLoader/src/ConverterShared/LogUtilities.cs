using System.IO;

namespace ConverterShared
{
    /// <summary>
    /// Where the converter writes the log of one conversion: beside the destination file.
    /// </summary>
    public static class LogUtilities
    {
        public static string GetLogFile(string destinationFileName)
        {
            return Path.GetFullPath(destinationFileName) + ".log";
        }
    }
}
