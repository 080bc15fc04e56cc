/*
 * Holds fixed product and executable name strings for the converter.
 */
namespace ProductInfo
{
    class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
