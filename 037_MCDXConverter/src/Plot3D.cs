/*
 * Holds the settings of one 3-D plot region as a tree of COM-visible objects. The region owns
 * lists of plot models, axes and back planes, plus a single lighting object; each back plane owns
 * up to four grids, and the lighting object owns its lights. A caller builds the tree from the top
 * down through the Create methods. Each one constructs the child, attaches it to its parent and
 * returns it, so the caller then fills it through setters that cast shorts to enums and turn four
 * bytes into an RGBA colour. CreateContent hands the finished region and its raw XML to
 * PlotTypeDataObjectsCreator, so every setter has to run before the region is converted.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
  /// <summary>A 3-D plot: the old program sets it up, PlotTypeDataObjectsCreator reads it back.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DRegion)]
  public class Plot3DRegion : BaseRegion, IPlot3DRegion2, IMathcad14Plot3DRegion
  {
    /// <summary>
    /// BaseRegion parses regionData here. A null or empty string leaves RegionData null, and that
    /// null is what CreateContent later passes on.
    /// </summary>
    public Plot3DRegion(string regionData) : base(RegionType.Plot3DRegion, regionData) { }

    /// <summary>
    /// Null until SetExpressions runs, and also null when SetExpressions was given a null or empty
    /// string.
    /// </summary>
    public XmlNode Expressions { get; private set; }
    /// <summary>
    /// The setter is private but not absent because SetPlotsCollectionWithDefaultValues swaps in a
    /// whole new list. Models added earlier by CreatePlot3DModel are then dropped from the region.
    /// </summary>
    public IList<IMathcad14Plot3DModel> PlotsCollection { get; private set; } = new List<IMathcad14Plot3DModel>();
    /// <summary>
    /// Filled by CreatePlot3DAxis in call order. Nothing checks for repeats, so two calls with the
    /// same axis type give two entries.
    /// </summary>
    public IList<IMathcad14Plot3DAxis> Axes { get; } = new List<IMathcad14Plot3DAxis>();
    public string Title { get; private set; }
    /// <summary>
    /// Cast from a short without a range check, so a value with no named member is kept as is.
    /// </summary>
    public Mathcad14Plot3DTittlePosition TitlePosition { get; private set; }
    public float Rotation { get; set; }
    public float Tilt { get; set; }
    public float Twist { get; set; }
    public double Zoom { get; set; }
    public Mathcad14Plot3DGeneralAxesStyle AxesStyle { get; private set; }
    public bool EqualScales { get; set; }
    public bool ShowBorder { get; set; }
    /// <summary>
    /// Stays at its type's default until SetBorderColor runs; BoxColor works the same way.
    /// </summary>
    public Mathcad14RgbaColor BorderColor { get; private set; }
    public bool ShowBox { get; set; }
    public Mathcad14RgbaColor BoxColor { get; private set; }
    public IList<IMathcad14Plot3DBackPlane> BackPlanes { get; } = new List<IMathcad14Plot3DBackPlane>();
    /// <summary>
    /// Null until CreatePlot3DLighting runs; a later call replaces the earlier object.
    /// </summary>
    public IMathcad14Plot3DLighting Lighting { get; private set; }
    public bool EnableFog { get; set; }
    public bool Perspective { get; set; }
    public short VerticalScale { get; set; }
    public short ViewingDistance { get; set; }
    public bool HighQualityPrinting { get; set; }
    /// <summary>
    /// Stays at the default Size of 0 by 0 until SetPlot3DSize runs.
    /// </summary>
    public Size Plot3DSize { get; private set; }
    public int EmbeddedRegionsCount { get; set; }
    /// <summary>
    /// Only ever set to true, never back to false. It tells the reader that the models in
    /// PlotsCollection are placeholders, not read from the plot.
    /// </summary>
    public bool DefaultValuePlotsInCollectionWasSet { get; private set; }

    /// <summary>
    /// BaseRegion.ToXml returns null for a null or empty string instead of parsing it.
    /// </summary>
    public void SetExpressions(string expressions) { Expressions = ToXml(expressions); }
    public void SetTitle(string title) { Title = title; }
    /// <summary>
    /// SetAxesStyle below uses the same unchecked short-to-enum cast.
    /// </summary>
    public void SetTitlePosition(short titlePosition) { TitlePosition = (Mathcad14Plot3DTittlePosition)titlePosition; }
    public void SetAxesStyle(short axesStyle) { AxesStyle = (Mathcad14Plot3DGeneralAxesStyle)axesStyle; }
    public void SetBorderColor(byte red, byte green, byte blue, byte alpha) { BorderColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetBoxColor(byte red, byte green, byte blue, byte alpha) { BoxColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    /// <summary>
    /// System.Windows.Size throws ArgumentException for a negative width or height, so negative
    /// input fails here.
    /// </summary>
    public void SetPlot3DSize(double xSize, double ySize) { Plot3DSize = new Size(xSize, ySize); }

    /// <summary>
    /// The returned object is the same instance stored in PlotsCollection, so the caller's later
    /// setter calls change the region's data. Plots keep the order in which they were created.
    /// </summary>
    public IPlot3DModel CreatePlot3DModel()
    {
      var model = new Plot3DModel();
      PlotsCollection.Add(model);
      return model;
    }

    /// <summary>
    /// The cast maps AxisType to Mathcad14AxesTypes by underlying value, so the two enums must keep
    /// matching numbers.
    /// </summary>
    public IPlot3DAxis CreatePlot3DAxis(AxisType axisType)
    {
      var axis = new Plot3DAxis((Mathcad14AxesTypes)axisType);
      Axes.Add(axis);
      return axis;
    }

    /// <summary>
    /// This cast is also by value. The back plane type chosen here also decides which axes its
    /// grids are given.
    /// </summary>
    public IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType)
    {
      var backPlane = new Plot3DBackPlane((Mathcad14Plot3DBackPlaneType)backPlaneType);
      BackPlanes.Add(backPlane);
      return backPlane;
    }

    /// <summary>
    /// Lighting and the returned object are one instance, so lights added to it reach the region.
    /// </summary>
    public IPlot3DLighting CreatePlot3DLighting()
    {
      var lighting = new Plot3DLighting();
      Lighting = lighting;
      return lighting;
    }

    /// <summary>When the plots cannot be told apart from the expressions: as many plots, all with default settings.</summary>
    public void SetPlotsCollectionWithDefaultValues(int plotsAmount)
    {
      var plots = new List<IMathcad14Plot3DModel>();
      for (int i = 0; i < plotsAmount; i++) plots.Add(new Plot3DModel());
      // Replaces the list rather than appending to it, so models made earlier by CreatePlot3DModel
      // are no longer reachable from the region.
      PlotsCollection = plots;
      DefaultValuePlotsInCollectionWasSet = true;
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // The creator receives the region itself plus RegionData, which is null when the constructor
      // got empty data.
      return PlotTypeDataObjectsCreator.CreatePlotDataObjectForMC14Plot3D(this, RegionData);
    }
  }

  /// <summary>
  /// The settings of one plot in the region. Plain flags and numbers are set directly through
  /// properties, while enums and colours go through the Set methods below. All of it is read back
  /// through IMathcad14Plot3DModel.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DModel)]
  public class Plot3DModel : IPlot3DModel2, IMathcad14Plot3DModel
  {
    public Mathcad14Plot3DType PlotType { get; private set; }
    public bool IsFillSurface { get; set; }
    public bool IsFillContours { get; set; }
    public bool IsFillArrows { get; set; }
    public bool IsFillBars { get; set; }
    public bool IsAlternateMeshSurface { get; set; }
    public bool IsFillPatches { get; set; }
    public bool IsAlternateMeshBar { get; set; }
    public bool IsAlternateMeshPatch { get; set; }
    public bool IsSmoothShading { get; set; }
    public bool IsWireFrame { get; set; }
    public bool IsScatterLines { get; set; }
    public bool IsWireArrows { get; set; }
    public bool IsWireBars { get; set; }
    public bool IsWirePatches { get; set; }
    public bool ShowContours { get; set; }
    public bool HideLines { get; set; }
    public float LineWeight { get; set; }
    public bool UseLineColorMap { get; set; }
    public Mathcad14RgbaColor LineColor { get; private set; }
    public short NumberOfContoursX { get; set; }
    public short NumberOfContoursY { get; set; }
    public short NumberOfContoursZ { get; set; }
    public short NumberOfContours { get; set; }
    public bool IsAutoContourX { get; set; }
    public bool IsAutoContourY { get; set; }
    public bool IsAutoContourZ { get; set; }
    public bool IsAutoContour { get; set; }
    public bool IsFillContoursX { get; set; }
    public bool IsFillContoursY { get; set; }
    public bool IsFillContoursZ { get; set; }
    public bool IsDrawLinesX { get; set; }
    public bool IsDrawLinesY { get; set; }
    public bool IsDrawLinesZ { get; set; }
    public bool IsContourNumbered { get; set; }
    public Mathcad14Plot3DLineStyle LineStyle { get; private set; }
    public Mathcad14ColorSchemeType ColorScheme { get; private set; }
    public bool QuickPlotEnable { get; set; }
    public double XMin { get; set; }
    public double XMax { get; set; }
    public double YMin { get; set; }
    public double YMax { get; set; }
    public short NumberOfGridsX { get; set; }
    public short NumberOfGridsY { get; set; }
    public CoordinateSystem CoordinateSystem { get; private set; }
    public bool UseFillColorMap { get; set; }
    public Mathcad14RgbaColor FillColor { get; private set; }
    public bool IsContourNumberedXForContour { get; set; }
    public bool IsContourNumberedYForContour { get; set; }
    public short NumberOfContoursXForContour { get; set; }
    public short NumberOfContoursYForContour { get; set; }
    public bool IsAutoContourXForContour { get; set; }
    public bool IsAutoContourYForContour { get; set; }
    public bool SurfaceDrawPoints { get; set; }
    public bool DataPointsDrawPoints { get; set; }
    public Mathcad14Plot3DPointSymbols PointSymbol { get; private set; }
    public float PointSize { get; set; }
    public bool UsePointColorMap { get; set; }
    public Mathcad14RgbaColor PointColor { get; private set; }
    public Mathcad14Plot3DBarPlotLayout BarPlotLayout { get; private set; }
    public short BarPlotSpacing { get; set; }
    public short MeshRows { get; set; }
    public short MeshColumns { get; set; }
    public Mathcad14Plot3DConnectivity DataPointsConnectivity { get; private set; }
    public bool IncreasingX { get; set; }
    public bool IncreasingY { get; set; }
    public bool IncreasingZ { get; set; }
    public short Shininess { get; set; }
    public int Transparency { get; set; }
    public float PolygonOffset { get; set; }
    public bool IsScatterPlot { get; set; }

    // The getter interface marks these as unused by the last version of the old program: no setter
    // gives them a value.
    bool IMathcad14Plot3DModel.IsFillContoursXForContour => false;
    /// <summary>
    /// Each explicit implementation returns a constant, so these values do not depend on anything
    /// set on the model.
    /// </summary>
    bool IMathcad14Plot3DModel.IsFillContoursYForContour => false;
    bool IMathcad14Plot3DModel.IsDrawLinesXForContour => false;
    bool IMathcad14Plot3DModel.IsDrawLinesYForContour => false;
    bool IMathcad14Plot3DModel.BarDrawPoints => false;
    bool IMathcad14Plot3DModel.PatchDrawPoints => false;

    /// <summary>
    /// The enum setters below all cast without a range check; an unknown short becomes an unnamed
    /// enum value.
    /// </summary>
    public void SetPlotType(short plotType) { PlotType = (Mathcad14Plot3DType)plotType; }
    public void SetLineColor(byte red, byte green, byte blue, byte alpha) { LineColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetLineStyle(short lineStyle) { LineStyle = (Mathcad14Plot3DLineStyle)lineStyle; }
    public void SetColorScheme(short colorScheme) { ColorScheme = (Mathcad14ColorSchemeType)colorScheme; }
    /// <summary>
    /// Unlike the other enum setters, the parameter name here does not name the property; it still
    /// sets only CoordinateSystem.
    /// </summary>
    public void SetCoordinateSystem(short value) { CoordinateSystem = (CoordinateSystem)value; }
    public void SetFillColor(byte red, byte green, byte blue, byte alpha) { FillColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetPointSymbol(short pointSymbol) { PointSymbol = (Mathcad14Plot3DPointSymbols)pointSymbol; }
    public void SetPointColor(byte red, byte green, byte blue, byte alpha) { PointColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetBarPlotLayout(short layout) { BarPlotLayout = (Mathcad14Plot3DBarPlotLayout)layout; }
    public void SetDataPointsConnectivity(short connectivity) { DataPointsConnectivity = (Mathcad14Plot3DConnectivity)connectivity; }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DAxis)]
  public class Plot3DAxis : IPlot3DAxis, IMathcad14Plot3DAxis
  {
    /// <summary>
    /// The constructor is internal, so axes come only from CreatePlot3DAxis and are always listed
    /// in a region's Axes.
    /// </summary>
    internal Plot3DAxis(Mathcad14AxesTypes axisType)
    {
      AxisType = axisType;
    }

    /// <summary>
    /// Fixed at construction; there is no setter to change an axis's type later.
    /// </summary>
    public Mathcad14AxesTypes AxisType { get; }
    public bool ShowLabel { get; set; }
    public string Label { get; private set; }
    public bool AutoGrid { get; set; }
    public short NumberGrids { get; set; }
    public float GridsLineWeight { get; set; }
    public bool ShowNumbers { get; set; }
    public Mathcad14RgbaColor AxisColor { get; private set; }
    public float AxisWeight { get; set; }
    public bool AutoScale { get; set; }
    public double MinimumValue { get; set; }
    public double MaximumValue { get; set; }

    public void SetLabel(string label) { Label = label; }
    public void SetAxisColor(byte red, byte green, byte blue, byte alpha) { AxisColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DBackPlane)]
  public class Plot3DBackPlane : IPlot3DBackPlane, IMathcad14Plot3DBackPlane
  {
    /// <summary>
    /// The constructor is internal, so back planes come only from CreatePlot3DBackPlane and are
    /// always listed in a region's BackPlanes.
    /// </summary>
    internal Plot3DBackPlane(Mathcad14Plot3DBackPlaneType backPlaneType)
    {
      BackPlaneType = backPlaneType;
    }

    public Mathcad14Plot3DBackPlaneType BackPlaneType { get; }
    public bool FillBackPlane { get; private set; }
    public Mathcad14RgbaColor FillColor { get; private set; }
    public bool BackPlaneBorder { get; private set; }
    public IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; private set; }
    public IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; private set; }
    public IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; private set; }
    public IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; private set; }

    // The plane's first axis runs horizontally, its second vertically: xy, yz, xz.
    private Mathcad14AxesTypes HorizontalAxis => BackPlaneType == Mathcad14Plot3DBackPlaneType.Yz ? Mathcad14AxesTypes.Y : Mathcad14AxesTypes.X;
    /// <summary>
    /// Worked through: Xy gives horizontal X and vertical Y, Yz gives Y and Z, Xz gives X and Z.
    /// Any other type value falls to X and Z.
    /// </summary>
    private Mathcad14AxesTypes VerticalAxis => BackPlaneType == Mathcad14Plot3DBackPlaneType.Xy ? Mathcad14AxesTypes.Y : Mathcad14AxesTypes.Z;

    public void SetFillBackPlane(bool fillBackPlane) { FillBackPlane = fillBackPlane; }
    public void SetFillColor(byte red, byte green, byte blue, byte alpha) { FillColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetBackPlaneBorder(bool backPlaneBorder) { BackPlaneBorder = backPlaneBorder; }

    /// <summary>
    /// Each grid takes its axis from the plane's orientation, and sub-grids share the axis of the
    /// matching main grid. Calling a Create method again replaces the grid stored before.
    /// </summary>
    public IPlot3DBackPlaneGrid CreateHorizontalGrid() { var grid = new Plot3DBackPlaneGrid(HorizontalAxis); HorizontalGrid = grid; return grid; }
    public IPlot3DBackPlaneGrid CreateVerticalGrid() { var grid = new Plot3DBackPlaneGrid(VerticalAxis); VerticalGrid = grid; return grid; }
    public IPlot3DBackPlaneGrid CreateHorizontalSubGrid() { var grid = new Plot3DBackPlaneGrid(HorizontalAxis); HorizontalSubGrid = grid; return grid; }
    public IPlot3DBackPlaneGrid CreateVerticalSubGrid() { var grid = new Plot3DBackPlaneGrid(VerticalAxis); VerticalSubGrid = grid; return grid; }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DBackPlaneGrid)]
  public class Plot3DBackPlaneGrid : IPlot3DBackPlaneGrid, IMathcad14Plot3DBackPlaneGrid
  {
    /// <summary>
    /// The constructor is internal; grids are made only by the back plane's Create methods, which
    /// pick the axis.
    /// </summary>
    internal Plot3DBackPlaneGrid(Mathcad14AxesTypes axisType)
    {
      AxisType = axisType;
    }

    /// <summary>
    /// Fixed at construction from the plane's HorizontalAxis or VerticalAxis.
    /// </summary>
    public Mathcad14AxesTypes AxisType { get; }
    public bool DrawLines { get; private set; }
    public bool DrawTicks { get; private set; }
    public Mathcad14RgbaColor LineColor { get; private set; }
    public short LineWeight { get; private set; }

    public void SetDrawLines(bool drawLines) { DrawLines = drawLines; }
    public void SetDrawTicks(bool drawTicks) { DrawTicks = drawTicks; }
    public void SetLineColor(byte red, byte green, byte blue, byte alpha) { LineColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetLineWeight(short lineWeight) { LineWeight = lineWeight; }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DLighting)]
  public class Plot3DLighting : IPlot3DLighting, IMathcad14Plot3DLighting
  {
    /// <summary>
    /// Lights are kept in creation order. The index passed to CreatePlot3DLight is not checked
    /// against earlier lights, so repeats give separate entries.
    /// </summary>
    public IList<IMathcad14Plot3DLight> LightModels { get; } = new List<IMathcad14Plot3DLight>();
    public bool EnableLighting { get; private set; }
    public Mathcad14RgbaColor AmbientLightColor { get; private set; }

    /// <summary>
    /// The light is both stored and returned, so setters on the returned object change the stored
    /// light.
    /// </summary>
    public IPlot3DLight CreatePlot3DLight(short lightIndex)
    {
      var light = new Plot3DLight(lightIndex);
      LightModels.Add(light);
      return light;
    }

    public void SetEnableLighting(bool enableLighting) { EnableLighting = enableLighting; }
    public void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha) { AmbientLightColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot3DLight)]
  public class Plot3DLight : IPlot3DLight, IMathcad14Plot3DLight
  {
    /// <summary>
    /// The constructor is internal; lights come only from CreatePlot3DLight.
    /// </summary>
    internal Plot3DLight(short lightIndex)
    {
      LightIndex = lightIndex;
    }

    public short LightIndex { get; }
    public bool EnableLight { get; private set; }
    public Mathcad14RgbaColor DiffuseColor { get; private set; }
    public Mathcad14RgbaColor SpecularColor { get; private set; }
    public float DirectionX { get; private set; }
    public float DirectionY { get; private set; }
    public float DirectionZ { get; private set; }
    public bool InfiniteSource { get; private set; }

    public void SetEnableLight(bool enableLight) { EnableLight = enableLight; }
    public void SetDiffuseColor(byte red, byte green, byte blue, byte alpha) { DiffuseColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    public void SetSpecularColor(byte red, byte green, byte blue, byte alpha) { SpecularColor = new Mathcad14RgbaColor(red, green, blue, alpha); }
    /// <summary>
    /// The three direction parts are stored separately as given, with no normalisation.
    /// </summary>
    public void SetDirectionX(float value) { DirectionX = value; }
    public void SetDirectionY(float value) { DirectionY = value; }
    public void SetDirectionZ(float value) { DirectionZ = value; }
    /// <summary>Any non-zero value: the light is at an infinite distance.</summary>
    public void SetInfiniteSource(float value) { InfiniteSource = value != 0; }
  }
}
