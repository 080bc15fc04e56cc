/*
 * Names the worksheet converter product and its executable file.
 */
namespace ProductInfo
{
	class Constants
	{
		public const string ConverterProductName = "WorksheetConverter";
		public const string ConverterExe = ConverterProductName + ".exe";
	}
}
