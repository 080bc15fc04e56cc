/*
 * Describes one 3D plot's display settings as read-only properties: the plot type, fill and
 * wireframe switches, contour counts and auto flags per axis, line, point and fill colors,
 * quick-plot ranges and grid counts, bar layout, data-point connectivity, and shading values such
 * as shininess and transparency. IMathcad14Plot3DRegion exposes a list of these, one per plot in
 * the region. Every member is a getter, so implementations decide how values are loaded, and the
 * interface sets no call order.
 */
using Valbeza.Controls.Core;

namespace Valbeza.PersistentDataObjects
{
  public interface IMathcad14Plot3DModel
  {
    Mathcad14Plot3DType PlotType { get; }

    #region surface-plot
    bool IsFillSurface { get; }
    #endregion

    #region contour-plot
    bool IsFillContours { get; }
    #endregion

    #region vectorfield-plot
    bool IsFillArrows { get; }
    #endregion

    bool IsFillBars { get; }
    bool IsAlternateMeshSurface { get; }

    bool IsFillPatches { get; }
    bool IsAlternateMeshBar { get; }

    bool IsAlternateMeshPatch { get; }

    bool IsSmoothShading { get; }

    bool IsWireFrame { get; }
    bool IsScatterLines { get; }
    bool IsWireArrows { get; }
    bool IsWireBars { get; }
    bool IsWirePatches { get; }

    bool ShowContours { get; }
    bool HideLines { get; }
    float LineWeight { get; }
    bool UseLineColorMap { get; }
    Mathcad14RgbaColor LineColor { get; }

    /// <summary>
    /// The per-axis contour counts sit beside an axis-free NumberOfContours, and the auto-contour
    /// flags below repeat that split; nothing here ties the general value to the per-axis ones.
    /// </summary>
    short NumberOfContoursX { get; }
    short NumberOfContoursY { get; }
    short NumberOfContoursZ { get; }
    short NumberOfContours { get; }

    bool IsAutoContourX { get; }
    bool IsAutoContourY { get; }
    bool IsAutoContourZ { get; }
    bool IsAutoContour { get; }

    bool IsFillContoursX { get; }
    bool IsFillContoursY { get; }
    bool IsFillContoursZ { get; }

    bool IsDrawLinesX { get; }
    bool IsDrawLinesY { get; }
    bool IsDrawLinesZ { get; }

    bool IsContourNumbered { get; }

    Mathcad14Plot3DLineStyle LineStyle { get; }
    Mathcad14ColorSchemeType ColorScheme { get; }

    bool QuickPlotEnable { get; }
    double XMin { get; }
    double XMax { get; }
    double YMin { get; }
    double YMax { get; }
    short NumberOfGridsX { get; }
    short NumberOfGridsY { get; }

    CoordinateSystem CoordinateSystem { get; }
    bool UseFillColorMap { get; }
    Mathcad14RgbaColor FillColor { get; }

    #region contour-plot
    /// <summary>
    /// Obsolete with error set to true, so any code that reads this member through the interface
    /// fails to compile, yet implementing classes must still define it; the same holds for the next
    /// three members marked this way and for BarDrawPoints and PatchDrawPoints.
    /// </summary>
    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool IsFillContoursXForContour { get; }
    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool IsFillContoursYForContour { get; }
    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool IsDrawLinesXForContour { get; }
    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool IsDrawLinesYForContour { get; }
    bool IsContourNumberedXForContour { get; }
    bool IsContourNumberedYForContour { get; }
    short NumberOfContoursXForContour { get; }
    short NumberOfContoursYForContour { get; }
    bool IsAutoContourXForContour { get; }
    bool IsAutoContourYForContour { get; }
    #endregion

    bool SurfaceDrawPoints { get; }

    bool DataPointsDrawPoints { get; }

    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool BarDrawPoints { get; }

    [System.Obsolete("unused in the last Mathcad 15", true)]
    bool PatchDrawPoints { get; }
    Mathcad14Plot3DPointSymbols PointSymbol { get; }
    float PointSize { get; }
    bool UsePointColorMap { get; }
    Mathcad14RgbaColor PointColor { get; }


    #region bar-plot
    Mathcad14Plot3DBarPlotLayout BarPlotLayout { get; }
    short BarPlotSpacing { get; }
    short MeshRows { get; }
    short MeshColumns { get; }
    #endregion

    #region datapoints-plot
    Mathcad14Plot3DConnectivity DataPointsConnectivity { get; }
    #endregion

    bool IncreasingX { get; }
    bool IncreasingY { get; }
    bool IncreasingZ { get; }

    short Shininess { get; }
    /// <summary>
    /// Transparency is an int, while the line, point and fill colors each carry their own
    /// Mathcad14RgbaColor; the interface gives no range for this value.
    /// </summary>
    int Transparency { get; }
    float PolygonOffset { get; }

    bool IsScatterPlot { get; }
  }
}
