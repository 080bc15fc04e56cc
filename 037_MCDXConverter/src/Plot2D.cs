/*
 * Collects a 2-D plot's settings from the old program's setter calls and exposes them through the
 * IMathcad14 getter interfaces that PlotTypeDataObjectsCreator reads. A Plot2DRegion owns its
 * axes, each made by CreatePlot2DAxis and kept in the order of the calls. An axis owns its
 * expressions, each optionally paired with a trace that CreateTrace makes but does not store.
 * Integer flags become bools by testing for nonzero, and integer codes are cast to the matching
 * enum without a range check. NumberFormat holds the result format that both plots and the import
 * wizard use.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
  /// <summary>A 2-D plot: the old program sets it up, PlotTypeDataObjectsCreator reads it back.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot2DRegion)]
  public class Plot2DRegion : BaseRegion, IPlot2DRegion, IMathcad14Plot2D
  {
    /// <summary>
    /// The field starts with a default, so NumberFormat never returns null even when
    /// CreateNumberFormat is never called.
    /// </summary>
    private NumberFormat _numberFormat = new NumberFormat();

    public Plot2DRegion(string regionData) : base(RegionType.Plot2DRegion, regionData) { }

    /// <summary>
    /// PlotSize uses System.Windows.Size, whose constructor throws ArgumentException for a negative
    /// width or height.
    /// </summary>
    public Size PlotSize { get; private set; }
    public bool ShowExpressions { get; private set; }
    public Mathcad14ShowLegend ShowLegend { get; private set; }
    public bool ShowY2 { get; private set; }
    public bool IsPolar { get; private set; }
    public Mathcad14ShowTitle ShowTitle { get; private set; }
    public string Title { get; private set; }
    public Mathcad14AxesStyles AxesStyle { get; private set; }
    public bool SquareAxes { get; private set; }
    /// <summary>
    /// Holds the axes in the order CreatePlot2DAxis was called; two calls with the same AxisType
    /// give two separate entries.
    /// </summary>
    public IList<IMathcad14Plot2DAxis> Axes { get; } = new List<IMathcad14Plot2DAxis>();
    public IMathcad14ResultFormat NumberFormat => _numberFormat;

    public void SetPlotSize(double xSize, double ySize) { PlotSize = new Size(xSize, ySize); }
    /// <summary>
    /// Flags arrive as ints: any nonzero value, for example 1 or the COM true value -1, becomes
    /// true, and only 0 becomes false.
    /// </summary>
    public void SetShowExpressions(int showExpressions) { ShowExpressions = showExpressions != 0; }
    public void SetShowLegend(ShowLegend showLegend) { ShowLegend = (Mathcad14ShowLegend)showLegend; }
    public void SetShowY2(int showY2) { ShowY2 = showY2 != 0; }
    public void SetIsPolar(int isPolar) { IsPolar = isPolar != 0; }
    public void SetShowTitle(ShowTitle showTitle) { ShowTitle = (Mathcad14ShowTitle)showTitle; }
    public void SetTitle(string title) { Title = title; }
    public void SetAxesStyle(int axesStyle) { AxesStyle = (Mathcad14AxesStyles)axesStyle; }
    public void SetSquareAxes(int squareAxes) { SquareAxes = squareAxes != 0; }

    public IPlot2DAxis CreatePlot2DAxis(AxisType axisType)
    {
      // The axis is added to Axes before it is returned, so whatever the caller sets on it
      // afterwards is seen by the creator through the same object.
      var axis = new Plot2DAxis(axisType);
      Axes.Add(axis);
      return axis;
    }

    /// <summary>
    /// Replaces the stored format, so only the object from the latest call is read; one returned by
    /// an earlier call is detached.
    /// </summary>
    public INumberFormat CreateNumberFormat()
    {
      return _numberFormat = new NumberFormat();
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // Only the region itself and its raw data go to the creator; unlike the file regions, the
      // converter's Helper is not passed and the converter argument is not used.
      return PlotTypeDataObjectsCreator.CreateMC14PlotDataObject(this, RegionData);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot2DAxis)]
  public class Plot2DAxis : IPlot2DAxis, IMathcad14Plot2DAxis
  {
    /// <summary>
    /// Pairs one axis expression with an optional trace; entries are built only by
    /// AddAxisExpression and AddAxisExpressionWithTrace.
    /// </summary>
    private sealed class ExpressionWithTrace : IMathcad14AxisExpressionWithTrace
    {
      public XmlElement Expression { get; set; }
      public IMathcad14Plot2DTraces Trace { get; set; }
    }

    /// <summary>
    /// Internal, so COM clients cannot create an axis directly; they get one from CreatePlot2DAxis,
    /// which also registers it in Axes.
    /// </summary>
    internal Plot2DAxis(AxisType axisType)
    {
      AxisType = (Mathcad14AxesTypes)axisType;
    }

    public Mathcad14AxesTypes AxisType { get; }
    public bool HasLogScale { get; private set; }
    public bool HasGridLines { get; private set; }
    public bool IsNumbered { get; private set; }
    public bool IsAutoScaled { get; private set; }
    public bool ShowNegativeRadii { get; private set; }
    public bool ShowMarkers { get; private set; }
    public bool IsAutoGridded { get; private set; }
    public int GridsNumber { get; private set; }
    public bool ShowTitle { get; private set; }
    public string Title { get; private set; }
    public Mathcad14RgbColor GridColor { get; private set; }
    public Mathcad14RgbColor MarkerColor { get; private set; }
    public XmlElement LowerLimit { get; private set; }
    /// <summary>
    /// The two default-limit flags have public setters and are written directly, while the limits
    /// and markers are turned into XML by their Set methods.
    /// </summary>
    public bool IsDefaultLowerLimit { get; set; }
    public XmlElement UpperLimit { get; private set; }
    public bool IsDefaultUpperLimit { get; set; }
    public XmlElement Marker1 { get; private set; }
    public XmlElement Marker2 { get; private set; }
    public List<IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces { get; } = new List<IMathcad14AxisExpressionWithTrace>();

    public void SetHasLogScale(int hasLogScale) { HasLogScale = hasLogScale != 0; }
    public void SetHasGridLines(int hasGridLines) { HasGridLines = hasGridLines != 0; }
    public void SetIsNumbered(int isNumbered) { IsNumbered = isNumbered != 0; }
    public void SetIsAutoScaled(int isAutoScaled) { IsAutoScaled = isAutoScaled != 0; }
    public void SetShowNegativeRadii(int setShowNegativeRadii) { ShowNegativeRadii = setShowNegativeRadii != 0; }
    public void SetShowMarkers(int showMarker) { ShowMarkers = showMarker != 0; }
    public void SetIsAutoGridded(int isAutoGridded) { IsAutoGridded = isAutoGridded != 0; }
    public void SetGridsNumber(int gridsNumber) { GridsNumber = gridsNumber; }
    /// <summary>
    /// This flag arrives as a uint rather than an int, but the rule is the same: nonzero becomes
    /// true.
    /// </summary>
    public void SetShowTitle(uint showTitle) { ShowTitle = showTitle != 0; }
    public void SetTitle(string title) { Title = title; }
    /// <summary>
    /// Colors take only red, green and blue here; these methods carry no alpha, unlike the colors
    /// of the 3-D plot interfaces.
    /// </summary>
    public void SetGridColor(byte red, byte green, byte blue) { GridColor = new Mathcad14RgbColor(red, green, blue); }
    public void SetMarkerColor(byte red, byte green, byte blue) { MarkerColor = new Mathcad14RgbColor(red, green, blue); }
    public void SetLowerLimit(string lowerLimit) { LowerLimit = BaseRegion.ToXml(lowerLimit); }
    public void SetUpperLimit(string upperLimit) { UpperLimit = BaseRegion.ToXml(upperLimit); }
    public void SetMarker1(string marker1) { Marker1 = BaseRegion.ToXml(marker1); }
    public void SetMarker2(string marker2) { Marker2 = BaseRegion.ToXml(marker2); }

    /// <summary>
    /// The new trace is not kept by the axis; the creator reaches it only after it is passed to
    /// AddAxisExpressionWithTrace, so a trace that is never passed there is dropped.
    /// </summary>
    public IPlot2DTrace CreateTrace()
    {
      return new Plot2DTrace();
    }

    public void AddAxisExpression(string expression)
    {
      // The entry's Trace stays null, marking an expression that has no trace of its own.
      AxisExpressionsWithTraces.Add(new ExpressionWithTrace { Expression = BaseRegion.ToXml(expression) });
    }

    public void AddAxisExpressionWithTrace(string expression, IPlot2DTrace trace)
    {
      // The cast needs the trace to implement IMathcad14Plot2DTraces, as those from CreateTrace
      // do, and throws InvalidCastException for any other IPlot2DTrace; entries keep call order,
      // mixed with those from AddAxisExpression.
      AxisExpressionsWithTraces.Add(new ExpressionWithTrace { Expression = BaseRegion.ToXml(expression), Trace = (IMathcad14Plot2DTraces)trace });
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPlot2DTrace)]
  public class Plot2DTrace : IPlot2DTrace, IMathcad14Plot2DTraces
  {
    /// <summary>
    /// Every value starts at zero or null until its setter runs; the int codes for symbol, line
    /// style and trace style are cast without a range check.
    /// </summary>
    public string LegendLabel { get; private set; }
    public uint SymbolFrequency { get; private set; }
    public Mathcad14TraceSymbols TraceSymbol { get; private set; }
    public uint SymbolWeight { get; private set; }
    public Mathcad14LineStyles LineStyle { get; private set; }
    public uint LineWeight { get; private set; }
    public Mathcad14RgbColor TraceColor { get; private set; }
    public Mathcad14TraceStyles TraceStyle { get; private set; }

    public void SetLegendLabel(string label) { LegendLabel = label; }
    public void SetSymbolFrequency(uint symbolFrequency) { SymbolFrequency = symbolFrequency; }
    public void SetTraceSymbol(int traceSymbol) { TraceSymbol = (Mathcad14TraceSymbols)traceSymbol; }
    public void SetSymbolWeight(uint symbolWeight) { SymbolWeight = symbolWeight; }
    public void SetLineStyle(int lineStyle) { LineStyle = (Mathcad14LineStyles)lineStyle; }
    public void SetLineWeight(uint lineWeight) { LineWeight = lineWeight; }
    public void SetTraceColor(byte red, byte green, byte blue) { TraceColor = new Mathcad14RgbColor(red, green, blue); }
    public void SetTraceStyle(int traceStyle) { TraceStyle = (Mathcad14TraceStyles)traceStyle; }
  }

  /// <summary>The number format of a plot or an imported file, read by the creators as a result format.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidNumberFormat)]
  public class NumberFormat : INumberFormat, IMathcad14ResultFormat
  {
    public Mathcad14NumberFormatNotation NumberFormatNotation { get; private set; }
    public bool ShowTrailingZeros { get; private set; }
    public bool ShowExponentsInEngineeringFormat { get; private set; }
    public uint Precision { get; private set; }
    public uint ExponentialThreshold { get; private set; }
    public bool ShowExponentsAsE { get; private set; }
    public uint FractionPrecision { get; private set; }
    public bool UseMixedNumbers { get; private set; }
    public string Radix { get; private set; }
    public string Imaginary { get; private set; }
    /// <summary>
    /// ZeroThreshold and ComplexThreshold have public setters and are written directly; every other
    /// value changes only through its Set method.
    /// </summary>
    public uint ZeroThreshold { get; set; }
    public uint ComplexThreshold { get; set; }
    public string DisplayStyle { get; private set; }
    public bool IsExpandedNestedArrays { get; private set; }
    public bool IsFormatUnits { get; private set; }
    public bool IsSimplifyUnits { get; private set; }
    public bool IsFractionalUnitExponent { get; private set; }
    public bool IsNumericOnly { get; private set; }

    public void SetNumberFormatNotation(NumberFormatNotation notation) { NumberFormatNotation = (Mathcad14NumberFormatNotation)notation; }
    /// <summary>
    /// The flags arrive as uints and become true for any nonzero value, so 1 and 2 both give true.
    /// </summary>
    public void SetShowTrailingZeros(uint value) { ShowTrailingZeros = value != 0; }
    public void SetShowExponentsInEngineeringFormat(uint value) { ShowExponentsInEngineeringFormat = value != 0; }
    public void SetPrecision(uint precision) { Precision = precision; }
    public void SetExponentialThreshold(uint threshold) { ExponentialThreshold = threshold; }
    public void SetShowExponentsAsE(uint value) { ShowExponentsAsE = value != 0; }
    public void SetFractionPrecision(uint precision) { FractionPrecision = precision; }
    public void SetUseMixedNumbers(uint value) { UseMixedNumbers = value != 0; }
    public void SetIsNumericOnly(uint value) { IsNumericOnly = value != 0; }
    /// <summary>
    /// Radix, Imaginary and DisplayStyle are stored as the strings given, with no parsing or
    /// checking.
    /// </summary>
    public void SetRadix(string radix) { Radix = radix; }
    public void SetImaginary(string imaginary) { Imaginary = imaginary; }
    public void SetDisplayStyle(string style) { DisplayStyle = style; }
    public void SetIsExpandedNestedArrays(uint value) { IsExpandedNestedArrays = value != 0; }
    public void SetIsFormatUnits(uint value) { IsFormatUnits = value != 0; }
    public void SetIsSimplifyUnits(uint value) { IsSimplifyUnits = value != 0; }
    public void SetIsFractionalUnitExponent(uint value) { IsFractionalUnitExponent = value != 0; }
  }
}
