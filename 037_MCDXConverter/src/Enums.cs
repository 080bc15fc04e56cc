using System.Runtime.InteropServices;

namespace MCDXConverter
{
  // The COM enums of the converter; each copies the values of the matching getter enum of
  // Valbeza.PersistentDataObjects, so a value is handed on by a cast.

  /// <summary>
  /// The kind of region CreateRegion builds. The order is that of the region interfaces and classes
  /// in Constants.
  /// </summary>
  [ComVisible(true), Guid(Constants.GuidRegionType)]
  public enum RegionType
  {
    MathRegion,
    Plot2DRegion,
    PictureRegion,
    TextRegion,
    PageBreakRegion,
    IncludeRegion,
    AreaRegion,
    Plot3DRegion,
    PictureOperator,
    InputTable,
    FileInput,
    ImportWizard,
    FileOutput,
    OleObject,
    UnsupportedComponent,
    ExcelComponent
  }

  /// <summary>Values of Mathcad14AxesTypes.</summary>
  [ComVisible(true), Guid(Constants.GuidAxisType)]
  public enum AxisType
  {
    X,
    Y,
    Y2,
    Angular,
    Radial,
    Z
  }

  /// <summary>The encodings PictureTypeDataObjectsCreator writes.</summary>
  [ComVisible(true), Guid(Constants.GuidImageType)]
  public enum ImageType
  {
    PNG,
    JPG
  }

  /// <summary>Values of Mathcad14ShowLegend.</summary>
  [ComVisible(true), Guid(Constants.GuidShowLegend)]
  public enum ShowLegend
  {
    NoLegend,
    ShowLegendTopLeft,
    ShowLegendTopRight,
    ShowLegendBottomLeft,
    ShowLegendBottomRight,
    ShowLegendBelow
  }

  /// <summary>Values of Mathcad14ShowTitle.</summary>
  [ComVisible(true), Guid(Constants.GuidShowTitle)]
  public enum ShowTitle
  {
    NoTitle,
    ShowTitleAbove,
    ShowTitleBelow
  }

  /// <summary>Values of Mathcad14NumberFormatNotation.</summary>
  [ComVisible(true), Guid(Constants.GuidNumberFormatNotation)]
  public enum NumberFormatNotation
  {
    General,
    Decimal,
    Scientific,
    Engineering,
    Fraction
  }

  /// <summary>Values of Mathcad14Plot3DBackPlaneType.</summary>
  [ComVisible(true), Guid(Constants.GuidBackPlaneType)]
  public enum BackPlaneType
  {
    Xy,
    Yz,
    Xz
  }
}
