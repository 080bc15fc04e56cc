using System.Runtime.InteropServices;

namespace MCDXConverter
{
  // The converter's COM interfaces whose GUIDs Constants holds and McdxConverter.cs does not declare.
  // Their setters pair with the getters of Valbeza.PersistentDataObjects' IMathcad14* interfaces,
  // which the classes behind them implement for 001's creators.

  /// <summary>What CreateRegion returns and AddRegion takes: a region of one kind.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIRegion)]
  public interface IRegion
  {
    RegionType Type { get; }

    /// <summary>The region-id of the region's data, as embedded and area regions name it.</summary>
    uint RegionID { get; }
  }

  /// <summary>The later version of IRegion.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIRegion2)]
  public interface IRegion2 : IRegion
  {
  }

  /// <summary>A math region: its math comes with the region's data.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIMathRegion)]
  public interface IMathRegion
  {
  }

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidITextRegion)]
  public interface ITextRegion
  {
    /// <summary>The region's lines as the old program wraps them; their count is kept.</summary>
    void SetLines([MarshalAs(UnmanagedType.SafeArray)] int[] lines);
  }

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIPageBreakRegion)]
  public interface IPageBreakRegion
  {
  }

  /// <summary>An include region: the worksheet it includes is the href of the region's data.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIIncludeRegion)]
  public interface IIncludeRegion
  {
  }

  /// <summary>A math region holding a picture operator.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIPictureOperator)]
  public interface IPictureOperator
  {
  }

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIOleObject)]
  public interface IOleObject
  {
  }

  /// <summary>A component the new format has no kind for; it goes in by AddRegionAsImage.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIUnsupportedComponent)]
  public interface IUnsupportedComponent
  {
  }

  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIPlot3DRegion)]
  public interface IPlot3DRegion
  {
    void SetExpressions([MarshalAs(UnmanagedType.BStr)] string expressions);
    IPlot3DModel CreatePlot3DModel();
    IPlot3DAxis CreatePlot3DAxis(AxisType axisType);
    void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
    void SetTitlePosition(short titlePosition);
    float Rotation { set; }
    float Tilt { set; }
    float Twist { set; }
    double Zoom { set; }
    void SetAxesStyle(short axesStyle);
    bool EqualScales { set; }
    bool ShowBorder { set; }
    void SetBorderColor(byte red, byte green, byte blue, byte alpha);
    bool ShowBox { set; }
    void SetBoxColor(byte red, byte green, byte blue, byte alpha);
    bool EnableFog { set; }
    bool Perspective { set; }
    short VerticalScale { set; }
    short ViewingDistance { set; }
    bool HighQualityPrinting { set; }
    void SetPlot3DSize(double xSize, double ySize);
    int EmbeddedRegionsCount { set; }
  }

  /// <summary>The later version of IPlot3DRegion, with back planes and lighting.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIPlot3DRegion2)]
  public interface IPlot3DRegion2 : IPlot3DRegion
  {
    IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType);
    IPlot3DLighting CreatePlot3DLighting();
  }

  /// <summary>The later version of IPlot3DModel: the rest of a 3-D plot's settings.</summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid(Constants.GuidIPlot3DModel2)]
  public interface IPlot3DModel2 : IPlot3DModel
  {
    bool IsAutoContour { set; }
    bool IsAutoContourX { set; }
    bool IsAutoContourY { set; }
    bool IsAutoContourZ { set; }
    bool UseFillColorMap { set; }
    void SetFillColor(byte red, byte green, byte blue, byte alpha);
    bool IsContourNumberedXForContour { set; }
    bool IsContourNumberedYForContour { set; }
    short NumberOfContoursXForContour { set; }
    short NumberOfContoursYForContour { set; }
    bool IsAutoContourXForContour { set; }
    bool IsAutoContourYForContour { set; }
    bool SurfaceDrawPoints { set; }
    bool DataPointsDrawPoints { set; }
    void SetPointSymbol(short pointSymbol);
    float PointSize { set; }
    bool UsePointColorMap { set; }
    void SetPointColor(byte red, byte green, byte blue, byte alpha);
    void SetBarPlotLayout(short layout);
    short BarPlotSpacing { set; }
    short MeshRows { set; }
    short MeshColumns { set; }
    void SetDataPointsConnectivity(short connectivity);
    bool IncreasingX { set; }
    bool IncreasingY { set; }
    bool IncreasingZ { set; }
    short Shininess { set; }
    int Transparency { set; }
    float PolygonOffset { set; }
    bool IsScatterPlot { set; }
  }
}
