/*
 * Converter product name and its executable name, WorksheetConverter.exe.
 */
namespace ProductInfo
{
    public class Constants
    {
        public const string ConverterProductName = "WorksheetConverter";
        public const string ConverterExe = ConverterProductName + ".exe";
    }
}
