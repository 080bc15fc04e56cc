/*
 * Declares the COM contract through which a client builds content for the converter. The top-level
 * interface, IMcdxConverter, creates region objects, accepts them back through AddRegion or
 * AddRegionAsImage, and writes the result through CreateMcdxFile. The region interfaces form a
 * tree of factories. IPlot2DRegion creates axes, and each axis creates traces that
 * AddAxisExpressionWithTrace pairs with expressions. IPlot3DBackPlane creates grids,
 * IPlot3DLighting creates lights, and IPlot2DRegion and IImportWizard each create an
 * INumberFormat. Every interface is ComVisible and dual. Strings cross the boundary as BSTR,
 * string arrays as SAFEARRAY, and most settable values are write-only properties or Set methods
 * that cannot be read back.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter
{
  #region Enums

  /// <summary>
  /// The values 1, 2, 4 and 8 equal the OLE DVASPECT constants, and each one is a separate bit. The
  /// Guid equals Constants.GuidDrawAspect.
  /// </summary>
  [ComVisible(true),
   // {AB8FCA92-721D-4592-890A-77E728FE8B7E}
   Guid("AB8FCA92-721D-4592-890A-77E728FE8B7E")]
  public enum DrawAspect
  {
    Content = 1,
    Thumbnail = 2,
    Icon = 4,
    DocPrint = 8
  }

  #endregion

  #region Interfaces

  /// <summary>
  /// A dual interface is callable both late-bound through IDispatch and early-bound through its
  /// vtable. For early-bound clients, the declaration order of members fixes the vtable slot order,
  /// so reordering or inserting members breaks clients that were compiled earlier. This applies to
  /// every interface in this file.
  /// </summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {AC1D15B4-989B-463d-8710-130209BE6785}
   Guid("AC1D15B4-989B-463d-8710-130209BE6785")]
  public interface IMcdxConverter
  {
    /// <summary>
    /// The paths array marshals as a SAFEARRAY of BSTR, so a script or native caller passes one
    /// array object rather than separate strings.
    /// </summary>
    void AddSettings(
      [MarshalAs(UnmanagedType.BStr)] string settings,
      [MarshalAs(UnmanagedType.SafeArray)] string[] paths
    );

    /// <summary>
    /// Returns an IRegion, the same type that AddRegion and AddRegionAsImage accept. Objects made
    /// here are meant to be handed back to this interface.
    /// </summary>
    IRegion CreateRegion(RegionType regionType,
 [MarshalAs(UnmanagedType.BStr)] string regionData
    );

    /// <summary>
    /// The returned IEmbeddedRegions exposes OwnerRegionID, which has the same uint type as this
    /// parameter.
    /// </summary>
    IEmbeddedRegions CreateEmbeddedRegions(uint ownerRegionID
    );

    /// <summary>
    /// The bool result crosses COM as VARIANT_BOOL, so a native caller sees -1 for true and 0 for
    /// false, not 1 and 0.
    /// </summary>
    bool AddRegion(IRegion region
    );

    /// <summary>
    /// This is the alternative to AddRegion that also carries an image path as a BSTR.
    /// </summary>
    bool AddRegionAsImage(IRegion region,
 [MarshalAs(UnmanagedType.BStr)] string imagePath
    );

    /// <summary>
    /// Both file names are passed as BSTR, and the interface declares no return value for success.
    /// </summary>
    void CreateMcdxFile([MarshalAs(UnmanagedType.BStr)] string newFileName,
 [MarshalAs(UnmanagedType.BStr)] string oldFileName
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A42E4B90-2294-48bc-802D-42ACA2709E9E}
   Guid("A42E4B90-2294-48bc-802D-42ACA2709E9E")]
  public interface INumberFormat
  {
    /// <summary>
    /// The switches on this interface are typed uint rather than bool, so COM passes a 32-bit
    /// integer. ZeroThreshold and ComplexThreshold are write-only properties.
    /// </summary>
    void SetNumberFormatNotation(NumberFormatNotation notation
    );

    void SetShowTrailingZeros(uint value
    );

    void SetShowExponentsInEngineeringFormat(uint value
    );

    void SetPrecision(uint precision
    );

    void SetExponentialThreshold(uint threshold
    );

    void SetShowExponentsAsE(uint value
    );

    void SetFractionPrecision(uint precision
    );

    void SetUseMixedNumbers(uint value
    );

    void SetIsNumericOnly(uint value
    );

    void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix
    );

    void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary
    );

    /// <summary>
    /// Declared as a set-only property, so COM exposes only a propput accessor. A client cannot
    /// read the value back through this interface.
    /// </summary>
    uint ZeroThreshold { set;}
    uint ComplexThreshold { set;}
    void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style
    );

    void SetIsExpandedNestedArrays(uint value
    );

    void SetIsFormatUnits(uint value
    );

    void SetIsSimplifyUnits(uint value
    );

    void SetIsFractionalUnitExponent(uint value
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A6080D61-3A78-48ac-A869-65AD14A9471F}
   Guid("A6080D61-3A78-48ac-A869-65AD14A9471F")]
  public interface IPlot2DRegion
  {
    /// <summary>
    /// The on/off options here are passed as int rather than bool, while the legend and title
    /// options take enum values.
    /// </summary>
    void SetPlotSize(double xSize,
double ySize
    );

    void SetShowExpressions(int showExpressions
    );

    void SetShowLegend(ShowLegend showLegend
    );

    void SetShowY2(int showY2
    );

    void SetIsPolar(int isPolar
    );

    void SetShowTitle(ShowTitle showTitle
    );

    void SetTitle([MarshalAs(UnmanagedType.BStr)] string title
    );

    void SetAxesStyle(int axesStyle
    );

    void SetSquareAxes(int squareAxes
    );

    /// <summary>
    /// One call yields one axis object for the given AxisType. Further settings, expressions and
    /// traces for that axis go through the returned IPlot2DAxis.
    /// </summary>
    IPlot2DAxis CreatePlot2DAxis(AxisType axisType
    );

    /// <summary>
    /// The returned INumberFormat has the same type that IImportWizard.CreateNumberFormat returns.
    /// </summary>
    INumberFormat CreateNumberFormat();
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A22FD514-3BDC-463e-B282-9D29D6AEB9AF}
   Guid("A22FD514-3BDC-463e-B282-9D29D6AEB9AF")]
  public interface IPlot2DAxis
  {
    void SetHasLogScale(int hasLogScale
    );

    void SetHasGridLines(int hasGridLines
    );

    void SetIsNumbered(int isNumbered
    );

    void SetIsAutoScaled(int isAutoScaled
    );

    void SetShowNegativeRadii(int setShowNegativeRadii
    );

    void SetShowMarkers(int showMarker
    );

    void SetIsAutoGridded(int isAutoGridded
    );

    void SetGridsNumber(int gridsNumber
    );

    void SetShowTitle(uint showTitle
    );

    void SetTitle([MarshalAs(UnmanagedType.BStr)] string title
    );

    /// <summary>
    /// Each channel is a byte, so it ranges from 0 to 255. The 2D colour setters take no alpha,
    /// unlike the 3D interfaces below.
    /// </summary>
    void SetGridColor(byte red,
byte green,
byte blue
    );

    void SetMarkerColor(byte red,
byte green,
byte blue
    );

    void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] string lowerLimit
    );

    /// <summary>
    /// This write-only flag sits beside SetLowerLimit, so a limit can be supplied as a string and
    /// separately flagged as default.
    /// </summary>
    bool IsDefaultLowerLimit { set;}
    void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] string upperLimit
    );

    bool IsDefaultUpperLimit { set;}
    void SetMarker1([MarshalAs(UnmanagedType.BStr)] string marker1
    );

    void SetMarker2([MarshalAs(UnmanagedType.BStr)] string marker2
    );

    /// <summary>
    /// A trace made here can be passed to AddAxisExpressionWithTrace on the same interface.
    /// </summary>
    IPlot2DTrace CreateTrace();
    /// <summary>
    /// Takes only the expression. The overload below also takes a trace created by CreateTrace.
    /// </summary>
    void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] string expression
    );

    void AddAxisExpressionWithTrace(
      [MarshalAs(UnmanagedType.BStr)] string expression,
      IPlot2DTrace trace
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {ABE88068-5EE3-4181-B934-4D1C102C938E}
   Guid("ABE88068-5EE3-4181-B934-4D1C102C938E")]
  public interface IPlot2DTrace
  {
    /// <summary>
    /// Each setter sends one value and none can be read back. Widths and frequency are uint, while
    /// styles and symbol are int.
    /// </summary>
    void SetLegendLabel([MarshalAs(UnmanagedType.BStr)] string label
    );

    void SetSymbolFrequency(uint symbolFrequency
    );

    void SetTraceSymbol(int traceSymbol
    );

    void SetSymbolWeight(uint symbolWeight
    );

    void SetLineStyle(int lineStyle
    );

    void SetLineWeight(uint lineWeight
    );

    void SetTraceColor(byte red,
byte green,
byte blue
    );

    void SetTraceStyle(int traceStyle
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {AEFE45C1-B775-4b9b-B084-2D63F7DC48F1}
   Guid("AEFE45C1-B775-4b9b-B084-2D63F7DC48F1")]
  public interface IPictureRegion
  {
    /// <summary>
    /// The image quality is a plain int, and ImageType is passed as its enum value.
    /// </summary>
    void AddPicture([MarshalAs(UnmanagedType.BStr)] string imagePath,
 ImageType imageType,
int imageQuality
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A25FBC9D-625B-4d43-929A-2DB87618810B}
   Guid("A25FBC9D-625B-4d43-929A-2DB87618810B")]
  public interface IEmbeddedRegions
  {
    /// <summary>
    /// This is the only readable property among the interfaces in this file. Every other property
    /// is declared set-only.
    /// </summary>
    uint OwnerRegionID { get;}
    /// <summary>
    /// Each call supplies one region ID together with an image path.
    /// </summary>
    void AddEmbeddedRegion(uint regionID,
 [MarshalAs(UnmanagedType.BStr)] string imagePath
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A98DE76A-2B81-40f8-8B38-8DC4C836A8C3}
   Guid("A98DE76A-2B81-40f8-8B38-8DC4C836A8C3")]
  public interface IAreaRegion
  {
    /// <summary>
    /// Adds a single uint region ID per call, so several IDs need repeated calls.
    /// </summary>
    void AddIncludedRegionID(uint regionID
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A103CD48-C0C1-4691-B7A5-6430071C8877}
   Guid("A103CD48-C0C1-4691-B7A5-6430071C8877")]
  public interface IPlot3DModel
  {
    #region Plot Type

    /// <summary>
    /// Plot type, contour counts, line style, colour scheme and coordinate system are short, so
    /// each is a 16-bit signed value from -32768 to 32767.
    /// </summary>
    void SetPlotType(short plotType
    );

    #endregion

    #region Surface

    bool IsFillSurface { set;}
    bool IsFillContours { set;}
    bool IsFillArrows { set;}
    bool IsFillBars { set;}
    bool IsFillPatches { set;}
    bool IsAlternateMeshSurface { set;}
    bool IsAlternateMeshBar { set;}
    bool IsAlternateMeshPatch { set;}
    bool IsSmoothShading { set;}

    #endregion

    #region Lines

    bool IsWireFrame { set;}
    bool IsScatterLines { set;}
    bool IsWireArrows { set;}
    bool IsWireBars { set;}
    bool IsWirePatches { set;}
    bool ShowContours { set;}
    bool HideLines { set;}
    /// <summary>
    /// Line weight is a float here, while IPlot3DBackPlaneGrid.SetLineWeight takes a short.
    /// </summary>
    float LineWeight { set;}
    bool UseLineColorMap { set;}

    #endregion

    /// <summary>
    /// The 3D colour setters take four byte channels, so alpha is supplied with the RGB values.
    /// </summary>
    void SetLineColor(byte red,
byte green,
byte blue,
byte alpha
    );

    #region Contour

    bool IsFillContoursX { set;}
    bool IsFillContoursY { set;}
    bool IsFillContoursZ { set;}
    bool IsDrawLinesX { set;}
    bool IsDrawLinesY { set;}
    bool IsDrawLinesZ { set;}

    #endregion

    #region Contour - continued

    bool IsContourNumbered { set;}
    short NumberOfContours { set;}
    short NumberOfContoursX { set;}
    short NumberOfContoursY { set;}
    short NumberOfContoursZ { set;}

    #endregion

    void SetLineStyle(short lineStyle
    );

    void SetColorScheme(short colorScheme
    );

    #region Quick plot

    bool QuickPlotEnable { set;}
    /// <summary>
    /// XMin, XMax, YMin and YMax are separate write-only doubles, and nothing in the interface
    /// checks that a minimum is below its maximum.
    /// </summary>
    double XMin { set;}
    double XMax { set;}
    double YMin { set;}
    double YMax { set;}
    short NumberOfGridsX { set;} // x grid line
    short NumberOfGridsY { set;} // y grid line

    #endregion

    void SetCoordinateSystem(short value
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A214EED6-58AA-44c5-A51A-A18436852EE6}
   Guid("A214EED6-58AA-44c5-A51A-A18436852EE6")]
  public interface IPlot3DAxis
  {
     bool ShowLabel { set;}
    void SetLabel([MarshalAs(UnmanagedType.BStr)] string label
    );

     bool AutoGrid { set;}
     short NumberGrids { set;}
     float GridsLineWeight { set;}
     bool ShowNumbers { set;}
    void SetAxisColor(byte red,
byte green,
byte blue,
byte alpha
    );

     float AxisWeight { set;}
     bool AutoScale { set;}
     double MinimumValue { set;}
     double MaximumValue { set;}
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A160C4E8-D216-48CC-A847-D6270C591468}
   Guid("A160C4E8-D216-48CC-A847-D6270C591468")]
  public interface IPlot3DBackPlane
  {
    /// <summary>
    /// VariantBool marshals true as -1 and false as 0, which matches what script clients pass.
    /// </summary>
    void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)]bool fillBackPlane
    );

    void SetFillColor(byte red,
byte green,
byte blue,
byte alpha
    );

    void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)]bool backPlaneBorder
    );

    /// <summary>
    /// Each of the four factories returns its own IPlot3DBackPlaneGrid, which is configured
    /// independently through that grid's setters.
    /// </summary>
    IPlot3DBackPlaneGrid CreateHorizontalGrid();
    IPlot3DBackPlaneGrid CreateVerticalGrid();
    IPlot3DBackPlaneGrid CreateHorizontalSubGrid();
    IPlot3DBackPlaneGrid CreateVerticalSubGrid();
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A710DD8A-617D-4410-83C7-68A2F2A1E734}
   Guid("A710DD8A-617D-4410-83C7-68A2F2A1E734")]
  public interface IPlot3DBackPlaneGrid
  {
    void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)]bool drawLines
    );

    void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)]bool drawTicks
    );

    void SetLineColor(byte red,
byte green,
byte blue,
byte alpha
    );

    void SetLineWeight(short lineWeight
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A06A8B2E-F385-42D7-91B9-4B3583D24B7F}
   Guid("A06A8B2E-F385-42D7-91B9-4B3583D24B7F")]
  public interface IPlot3DLighting
  {
    /// <summary>
    /// The light index is a short, and every light returned here is then set up through
    /// IPlot3DLight.
    /// </summary>
    IPlot3DLight CreatePlot3DLight(short lightIndex
    );

    void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)]bool enableLighting
    );

    void SetAmbientLightColor(byte red,
byte green,
byte blue,
byte alpha
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A5F5974C-97D0-456B-958D-EC4D13C81B68}
   Guid("A5F5974C-97D0-456B-958D-EC4D13C81B68")]
  public interface IPlot3DLight
  {
    void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)]bool enableLight
    );

    void SetDiffuseColor(byte red,
byte green,
byte blue,
byte alpha
    );

    void SetSpecularColor(byte red,
byte green,
byte blue,
byte alpha
    );

    /// <summary>
    /// The direction is given one float component at a time through three separate calls.
    /// </summary>
    void SetDirectionX(float value
    );

    void SetDirectionY(float value
    );

    void SetDirectionZ(float value
    );

    void SetInfiniteSource(float value
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {AB003663-3EA6-4bb7-A03A-EBF3F2780A7F}
   Guid("AB003663-3EA6-4bb7-A03A-EBF3F2780A7F")]
  public interface IInputTable
  {
    /// <summary>
    /// rsArray and iArray are object, so each marshals as a VARIANT. A COM caller can therefore
    /// pass an array wrapped in a VARIANT without a fixed element type.
    /// </summary>
    void SetData([MarshalAs(UnmanagedType.BStr)] string expression,
 object rsArray,
 object iArray
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A6CFC2BF-E1DA-4430-9BC5-2F18280A3994}
   Guid("A6CFC2BF-E1DA-4430-9BC5-2F18280A3994")]
  public interface IFileInput
  {
    /// <summary>
    /// IFileInput and IFileOutput use the same names for file format, file name, range and
    /// row/column bounds. IFileOutput also adds SetInputExpression.
    /// </summary>
    void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output
    );

    void SetFileFormat(uint format
    );

    void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName
    );

    bool UseCommaAsDecimal { set;}
    bool UseRelativePath { set;}
    void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange
    );

    void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName
    );

    /// <summary>
    /// Row and column bounds are signed int here, while IImportWizard uses uint for StartingRow and
    /// FooterRows.
    /// </summary>
    int StartAtRow { set;}
    int StopAtRow { set;}
    int StartAtColumn { set;}
    int StopAtColumn { set;}
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A22B9ED1-962C-468f-BF7C-E39498C8409C}
   Guid("A22B9ED1-962C-468f-BF7C-E39498C8409C")]
  public interface IImportWizard
  {
    void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression
    );

    void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName
    );

    void SetFileFormat(uint format
    );

    bool UseRelativePath { set;}
    bool DisplayAsIcon { set;}

    /// <summary>
    /// The delimiter, text qualifier, decimal symbol, thousands separator and missing value are
    /// passed as uint codes. SetCustomDelimiter takes the delimiter as a BSTR instead.
    /// </summary>
    void SetDelimiter(uint delimiter
    );

    void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter
    );

    uint StartingRow { set;}
    uint FooterRows { set;}

    void SetBlankRows(uint blankRows
    );

    void SetBlankColumns(uint blankColumns
    );

    void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths
    );

    void SetTextQualifier(uint qualifier
    );

    void SetDecimalSymbol(uint symbol
    );

    void SetThousandsSeparator(uint separator
    );

    void SetMissingValue(uint value
    );

    void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data
    );

    int WorksheetNumber { set;}

    void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name
    );

    #region CSV Importer

    #region Binary options

    void SetBinaryDataType(uint type
    );

    void SetEndian(uint value
    );

    uint Columns { set;}
    uint Skip { set;}

    #endregion

    /// <summary>
    /// Rows and columns are both passed as BSTR strings rather than numbers.
    /// </summary>
    void SetDataRange([MarshalAs(UnmanagedType.BStr)] string rows,
[MarshalAs(UnmanagedType.BStr)] string columns
    );

    #endregion

    /// <summary>
    /// Returns the same INumberFormat type as IPlot2DRegion.CreateNumberFormat, so one set of
    /// formatting setters serves both.
    /// </summary>
    INumberFormat CreateNumberFormat();
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A1DEB12D-EAA5-4011-BD95-845264F86E57}
   Guid("A1DEB12D-EAA5-4011-BD95-845264F86E57")]
  public interface IFileOutput
  {
    void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input
    );

    void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output
    );

    void SetFileFormat(uint format
    );

    void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName
    );

    bool UseCommaAsDecimal { set;}
    bool UseRelativePath { set;}
    void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange
    );

    void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName
    );

    int StartAtRow { set;}
    int StopAtRow { set;}
    int StartAtColumn { set;}
    int StopAtColumn { set;}
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A57AE5D6-8F11-4d63-A57C-C3FEEAEF0ECF}
   Guid("A57AE5D6-8F11-4d63-A57C-C3FEEAEF0ECF")]
  public interface IExcelComponent
  {
    void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input
    );

    void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output
    );

    /// <summary>
    /// The input and output ranges are SAFEARRAYs of BSTR, one string per range.
    /// </summary>
    void SetInputRanges(
      [MarshalAs(UnmanagedType.SafeArray)] string[] inputRanges
    );

    void SetOutputRanges(
      [MarshalAs(UnmanagedType.SafeArray)] string[] outputRanges
    );

    void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath
    );

    /// <summary>
    /// Width and height are doubles passed in a single call.
    /// </summary>
    void SetExcelComponentSize(double width,
double height
    );

    /// <summary>
    /// A DrawAspect crosses COM as its 32-bit enum value, one of 1, 2, 4 or 8.
    /// </summary>
    void SetDrawAspect(DrawAspect drawAspect
    );
  }

  //------------------------------------------------------------------------------

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual),
   // {A9F9312A-8B0B-495C-A2ED-9C42DBB52E30}
   Guid("A9F9312A-8B0B-495C-A2ED-9C42DBB52E30")]
  public interface IOleObjectRegion2
  {
    /// <summary>
    /// The class ID arrives as a BSTR string, not a Guid, together with a storage path.
    /// </summary>
    void AddOleObjectData(
      [MarshalAs(UnmanagedType.BStr)] string clsid,
      [MarshalAs(UnmanagedType.BStr)] string storagePath
    );

    void SetDrawAspect(DrawAspect drawAspect
    );
  }
  
  #endregion
}
