/*
 * Defines numeric result codes for a worksheet conversion, and a disposable contract for listing a
 * file's included worksheets, converting one worksheet to a destination path and aborting a
 * running conversion.
 */
using System;

namespace ConverterLoader
{
    public enum ConverterResults
    {
        S_OK = 0x000,
        S_ABORTED_IN_MCDX_CONVERTER = 0x001,
        S_ABORTED_BY_USER = 0x002,
        E_FAIL_WORKSHEET_NAME_ERROR = 0x003,
        E_FAIL_WORKSHEET_WAS_NOT_FOUND = 0x004,
        E_FAIL_DESTINATION_FILE_IS_READONLY = 0x005,
        E_FAIL_DESTINATION_FILE_USED_BY_OTHER_PROCESS = 0x006,
        E_FAIL_MATHCAD_WAS_NOT_FOUND = 0x007,
        E_FAIL_MATHCAD_COM_REGISTRATION_ERROR = 0x008,
        E_FAIL_OLD_VERSION_MATHCAD_IS_RUNNING = 0x009,
        E_FAIL_MATHCAD_COM_WAS_NOT_STARTED = 0x00A,
        E_FAIL_MATHCAD_COM_UNKNOWN_ERROR = 0x00B,
        E_FAIL_MCDX_CONVERTER_INTERNAL_ERROR = 0x00C,
        /// <summary>
        /// The catch-all code sits apart from the contiguous 0 to 12 range, so the values 13 to 99
        /// are unused.
        /// </summary>
        E_FAIL_UNKNOWN = 0x064, // 100 (dec)

    }

    public interface IConverterLoader : IDisposable
    {
        string[] GetIncludedWorksheets(string fileName);
        ConverterResults ConvertWorksheet(string originalFileName, string destinationFileName, string mathcadVersion);
        bool CanConversionProceed { get; }
        string GetUpdatedDestinationPath(string destinationFileName);
        void AbortConversionIfRunning();
    }

}
