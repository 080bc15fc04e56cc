/*
 * Stores what the old program sets on file input, file output, import wizard, spreadsheet and OLE
 * regions, and exposes it as read-only properties for the creators of
 * Valbeza.PersistentDataObjects. After CreateRegion makes a region, the caller fills it through
 * the Set methods and public setters. Expression strings are turned into XML by BaseRegion.ToXml
 * when they are set, and numeric codes are cast to the matching enum. File input, file output and
 * the import wizard build their content with InputOutputFileDataObjectCreator, passing themselves,
 * the raw region data and the converter's Helper. The spreadsheet component and the OLE object
 * throw instead of building content.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
  /// <summary>What file input and file output components share: the file, its format and its range.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidFileIOBaseRegion)]
  public abstract class FileIOBaseRegion : BaseRegion, IMathcad14FileInputOutputBase
  {
    /// <summary>
    /// The RegionType passed to the base lets one class serve both FileInput and FileOutput;
    /// regionData goes to BaseRegion and comes back as RegionData when content is built.
    /// </summary>
    protected FileIOBaseRegion(RegionType type, string regionData) : base(type, regionData) { }

    /// <summary>
    /// Properties with a private setter change only through the Set methods below, and those with a
    /// public setter (the flags and the row and column bounds) are written directly; reference
    /// values stay null until set, while the enums and ints start at zero.
    /// </summary>
    public XmlElement OutputExpression { get; private set; }
    public Mathcad14ComponentInputOutputFileFormat FileFormat { get; private set; }
    public string FileName { get; private set; }
    public bool UseCommaAsDecimal { get; set; }
    public bool UseRelativePath { get; set; }
    public string DataRangeAsString { get; private set; }
    public string Worksheet { get; private set; }
    /// <summary>
    /// The row and column bounds are stored as given, with no check of their order or sign.
    /// </summary>
    public int StartAtRow { get; set; }
    public int StopAtRow { get; set; }
    public int StartAtColumn { get; set; }
    public int StopAtColumn { get; set; }

    public void SetOutputExpression(string output) { OutputExpression = ToXml(output); }
    /// <summary>
    /// Any uint is accepted: the cast keeps a value outside Mathcad14ComponentInputOutputFileFormat
    /// as an unnamed enum value and does not fail.
    /// </summary>
    public void SetFileFormat(uint format) { FileFormat = (Mathcad14ComponentInputOutputFileFormat)format; }
    public void SetFileName(string fileName) { FileName = fileName; }
    public void SetDataRangeAsString(string dataRange) { DataRangeAsString = dataRange; }
    public void SetWorksheetName(string worksheetName) { Worksheet = worksheetName; }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidFileInput)]
  public class FileInput : FileIOBaseRegion, IFileInput, IMathcad14FileInput
  {
    public FileInput(string regionData) : base(RegionType.FileInput, regionData) { }

    /// <summary>
    /// The creator reads this object through its IMathcad14FileInput getters together with the raw
    /// region data; the converter supplies only its shared Helper, and the region argument is not
    /// used here.
    /// </summary>
    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput(this, RegionData, converter.Helper);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidFileOutput)]
  public class FileOutput : FileIOBaseRegion, IFileOutput, IMathcad14FileOutput
  {
    public FileOutput(string regionData) : base(RegionType.FileOutput, regionData) { }

    /// <summary>
    /// Null until SetInputExpression is called; FileInput has no such property, so only the output
    /// component carries both expressions.
    /// </summary>
    public XmlElement InputExpression { get; private set; }

    public void SetInputExpression(string input) { InputExpression = ToXml(input); }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return InputOutputFileDataObjectCreator.CreateMathFromMC14FileOutput(this, RegionData, converter.Helper);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidImpotWizard)]
  public class ImportWizard : BaseRegion, IImportWizard, IMathcad14ImportWizard
  {
    /// <summary>
    /// The field starts with a default object, so NumberFormat is never null even if
    /// CreateNumberFormat is never called.
    /// </summary>
    private NumberFormat _numberFormat = new NumberFormat();

    public ImportWizard(string regionData) : base(RegionType.ImportWizard, regionData) { }

    public XmlElement OutputExpression { get; private set; }
    public string FileName { get; private set; }
    public Mathcad14ComponentImportWizardFileFormat FileFormat { get; private set; }
    public bool UseRelativePath { get; set; }
    public bool DisplayAsIcon { get; set; }
    public IMathcad14ResultFormat NumberFormat => _numberFormat;
    public Mathcad14ComponentDelimiter Delimiter { get; private set; }
    public string CustomDelimiter { get; private set; }
    /// <summary>
    /// StartingRow, FooterRows, WorksheetNumber, Columns and Skip have public setters and are
    /// written directly; all the other values change only through the Set methods.
    /// </summary>
    public uint StartingRow { get; set; }
    public uint FooterRows { get; set; }
    public Mathcad14ComponentBlank BlankRows { get; private set; }
    public Mathcad14ComponentBlank BlankColumns { get; private set; }
    public string ColumnWidths { get; private set; }
    public Mathcad14ComponentTextQualifier TextQualifier { get; private set; }
    public Mathcad14ComponentDecimalSymbol DecimalSymbol { get; private set; }
    public Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; private set; }
    public Mathcad14ComponentMissingValue MissingValue { get; private set; }
    public string ExcelDataRange { get; private set; }
    public int WorksheetNumber { get; set; }
    public string Worksheet { get; private set; }
    public Mathcad14ComponentBinaryDataType BinaryDataType { get; private set; }
    public Mathcad14ComponentBinaryEndian Endian { get; private set; }
    public uint Columns { get; set; }
    public uint Skip { get; set; }
    public string RowsRange { get; private set; }
    public string ColumnsRange { get; private set; }

    public void SetOutputExpression(string expression) { OutputExpression = ToXml(expression); }
    public void SetFileName(string fileName) { FileName = fileName; }
    /// <summary>
    /// Like SetFileFormat in the base class, each uint code here is cast straight to its enum with
    /// no range check.
    /// </summary>
    public void SetFileFormat(uint format) { FileFormat = (Mathcad14ComponentImportWizardFileFormat)format; }
    public void SetDelimiter(uint delimiter) { Delimiter = (Mathcad14ComponentDelimiter)delimiter; }
    public void SetCustomDelimiter(string delimiter) { CustomDelimiter = delimiter; }
    public void SetBlankRows(uint blankRows) { BlankRows = (Mathcad14ComponentBlank)blankRows; }
    public void SetBlankColumns(uint blankColumns) { BlankColumns = (Mathcad14ComponentBlank)blankColumns; }
    public void SetColumnWidths(string widths) { ColumnWidths = widths; }
    public void SetTextQualifier(uint qualifier) { TextQualifier = (Mathcad14ComponentTextQualifier)qualifier; }
    public void SetDecimalSymbol(uint symbol) { DecimalSymbol = (Mathcad14ComponentDecimalSymbol)symbol; }
    public void SetThousandsSeparator(uint separator) { ThousandsSeparator = (Mathcad14ComponentThousandsSeparator)separator; }
    public void SetMissingValue(uint value) { MissingValue = (Mathcad14ComponentMissingValue)value; }
    public void SetExcelDataRange(string data) { ExcelDataRange = data; }
    public void SetWorksheet(string name) { Worksheet = name; }
    public void SetBinaryDataType(uint type) { BinaryDataType = (Mathcad14ComponentBinaryDataType)type; }
    public void SetEndian(uint value) { Endian = (Mathcad14ComponentBinaryEndian)value; }
    /// <summary>
    /// Both ranges are replaced in one call, so setting the rows also overwrites the columns.
    /// </summary>
    public void SetDataRange(string rows, string columns) { RowsRange = rows; ColumnsRange = columns; }

    /// <summary>
    /// Replaces the stored format with a fresh one and returns it, so NumberFormat reads whatever
    /// the most recently returned object holds; settings made on an object from an earlier call are
    /// no longer read.
    /// </summary>
    public INumberFormat CreateNumberFormat()
    {
      return _numberFormat = new NumberFormat();
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // Like the file regions, this passes the converter's Helper along with the region and its
      // raw data.
      return InputOutputFileDataObjectCreator.CreateMathFromMC14ImportWizard(this, RegionData, converter.Helper);
    }
  }

  /// <summary>
  /// A spreadsheet component. The new format has no region for it (no creator makes one), so
  /// AddRegion refuses it and the caller adds it by AddRegionAsImage.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidExcelComponent)]
  public class ExcelComponent : BaseRegion, IExcelComponent, IMathcad14ExcelComponent
  {
    public ExcelComponent(string regionData) : base(RegionType.ExcelComponent, regionData) { }

    public XmlElement InputExpression { get; private set; }
    public XmlElement OutputExpression { get; private set; }
    public string[] InputRanges { get; private set; }
    public string[] OutputRanges { get; private set; }
    public string StoragePath { get; private set; }
    /// <summary>
    /// Size is System.Windows.Size, whose constructor throws ArgumentException for a negative width
    /// or height, so SetExcelComponentSize fails on such input.
    /// </summary>
    public Size ExcelComponentSize { get; private set; }
    public Mathcad14DrawAspect DrawAspect { get; private set; }

    public void SetInputExpression(string input) { InputExpression = ToXml(input); }
    public void SetOutputExpression(string output) { OutputExpression = ToXml(output); }
    public void SetInputRanges(string[] inputRanges) { InputRanges = inputRanges; }
    public void SetOutputRanges(string[] outputRanges) { OutputRanges = outputRanges; }
    public void SetStoragePath(string storagePath) { StoragePath = storagePath; }
    public void SetExcelComponentSize(double width, double height) { ExcelComponentSize = new Size(width, height); }
    /// <summary>
    /// The cast from the converter's DrawAspect to Mathcad14DrawAspect keeps the numeric value
    /// unchanged.
    /// </summary>
    public void SetDrawAspect(DrawAspect drawAspect) { DrawAspect = (Mathcad14DrawAspect)drawAspect; }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // Throws rather than returning content, because the new format has no kind for this
      // component; if the exception reaches AddRegion, its catch returns false.
      throw NoRegionKind(Type);
    }
  }

  /// <summary>An embedded OLE object; like the spreadsheet component, it goes in as an image.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidOleObject)]
  public class OleObject : BaseRegion, IOleObject, IOleObjectRegion2, IMathcad14OleObject
  {
    public OleObject(string regionData) : base(RegionType.OleObject, regionData) { }

    public string OleObjectClsid { get; private set; }
    public string StoragePath { get; private set; }
    public Mathcad14DrawAspect DrawAspect { get; private set; }

    /// <summary>
    /// The class id and the storage path arrive in one call, so they are always set together.
    /// </summary>
    public void AddOleObjectData(string clsid, string storagePath) { OleObjectClsid = clsid; StoragePath = storagePath; }
    public void SetDrawAspect(DrawAspect drawAspect) { DrawAspect = (Mathcad14DrawAspect)drawAspect; }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // As with ExcelComponent, the exception marks a region that has no kind in the new format.
      throw NoRegionKind(Type);
    }
  }
}
