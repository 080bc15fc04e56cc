namespace ProductInfo
{
    /// <summary>
    /// Defines the values used for the worksheet converter
    /// version information.
    /// </summary>
    class Constants
    {
        /// <summary>
        /// Product name and executable name used for the converter's version information.
        /// </summary>
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = "WorksheetConverter.exe";
    }
}
