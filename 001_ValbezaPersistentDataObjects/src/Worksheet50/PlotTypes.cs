// The new worksheet format's plot classes (worksheet50 schema), in the form of the generated
// classes beside them, holding the members that the plot creator uses.
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// The plot region. Item holds one plot, and XmlSerializer picks the element name xyPlot,
    /// polarPlot, contourPlot or plot3D from its runtime type. An Item of any other type cannot be
    /// written.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class plotType : IMC14AnnotationProvider
    {
        [XmlElement("xyPlot", typeof(xyPlotType))]
        [XmlElement("polarPlot", typeof(polarPlotType))]
        [XmlElement("contourPlot", typeof(contourPlotType))]
        [XmlElement("plot3D", typeof(Plot3DType))]
        public object Item { get; set; }

        /// <summary>
        /// These bool attributes have no Specified partner, so the serializer always writes them,
        /// false included.
        /// </summary>
        [XmlAttribute("disable-calc")]
        public bool disablecalc { get; set; }

        [XmlAttribute("origin-positioning")]
        public bool originpositioning { get; set; }

        [XmlAttribute("show-axis-expressions")]
        public bool showaxisexpressions { get; set; }

        /// <summary>
        /// XmlIgnore keeps these notes out of the written plot element.
        /// </summary>
        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class SizeType
    {
        [XmlAttribute]
        public double width { get; set; }

        [XmlAttribute]
        public double height { get; set; }
    }

    /// <summary>
    /// Rows and Columns are kept as text. Cells is written as a Cells element holding one double
    /// element per value, which is the serializer's default for arrays.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class MatrixOfDoubles
    {
        [XmlAttribute]
        public string Rows { get; set; }

        [XmlAttribute]
        public string Columns { get; set; }

        public double[] Cells { get; set; }
    }

    /// <summary>
    /// The shared base of xyPlotType and polarPlotType. Title, legend, size and traces are common,
    /// and each subclass adds its own axes.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public abstract class plotBaseType : IMC14AnnotationProvider
    {
        public plotBaseTypeTitle title { get; set; }

        public plotBaseTypeLegend legend { get; set; }

        public SizeType graphsize { get; set; }

        /// <summary>
        /// XmlArrayItem gives a traces wrapper element with one trace child per entry.
        /// </summary>
        [XmlArrayItem("trace")]
        public trace2DType[] traces { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    /// <summary>
    /// Has no members: when set it is written as an empty title element, and when null it is left
    /// out.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class plotBaseTypeTitle
    {
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class plotBaseTypeLegend
    {
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class xyPlotType : plotBaseType
    {
        public xyPlotTypeAxes axes { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class xyPlotTypeAxes
    {
        public xAxis xAxis { get; set; }

        /// <summary>
        /// XmlElement with no wrapper: each y axis is its own yAxis element directly under axes,
        /// unlike the wrapped traces.
        /// </summary>
        [XmlElement("yAxis")]
        public yAxis[] yAxis { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class polarPlotType : plotBaseType
    {
        public polarPlotTypeAxes axes { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class polarPlotTypeAxes
    {
        public polarPlotTypeAxesAngularAxis angularAxis { get; set; }

        public polarPlotTypeAxesRadialAxis radialAxis { get; set; }
    }

    /// <summary>
    /// Holds what every axis shares; the subclasses add only their domain element.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class axisBaseType
    {
        public axisGridType axisGrid { get; set; }

        public axisBaseTypeAxisLabel axisLabel { get; set; }

        public axisBaseTypeAxisLine axisLine { get; set; }

        [XmlArrayItem("marker")]
        public axisBaseTypeMarker[] markers { get; set; }

        public resultFormatType numberFormat { get; set; }

        public axisBaseTypePlotEquations plotEquations { get; set; }

        [XmlAttribute]
        public string rank { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class xAxis : axisBaseType
    {
        public xyDomainType xyDomain { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class yAxis : axisBaseType
    {
        public xyDomainType xyDomain { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class zAxis : axisBaseType
    {
        /// <summary>
        /// The z axis names its domain zDomain, while x and y use xyDomain, though all three share
        /// xyDomainType.
        /// </summary>
        public xyDomainType zDomain { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class polarPlotTypeAxesAngularAxis : axisBaseType
    {
        /// <summary>
        /// The polar axes reuse xyDomainType under the names angularDomain and radialDomain.
        /// </summary>
        public xyDomainType angularDomain { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class polarPlotTypeAxesRadialAxis : axisBaseType
    {
        public xyDomainType radialDomain { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class axes3Type
    {
        public xAxis xAxis { get; set; }

        public yAxis yAxis { get; set; }

        public zAxis zAxis { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class xyDomainType
    {
        public valueType startValue { get; set; }

        public valueType endValue { get; set; }

        public valueType secondTickValue { get; set; }

        /// <summary>
        /// Always written, because it is a value type with no Specified partner. An unset value is
        /// Linear, the first member.
        /// </summary>
        [XmlAttribute("scale-type")]
        public scaleType scaletype { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum scaleType
    {
        Linear,
        Logarithmic,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class axisGridType
    {
        public axisGridTypeGridFrequency gridFrequency { get; set; }

        public axisGridTypeGridLabels gridLabels { get; set; }

        public axisGridTypeGridLines gridLines { get; set; }

        public axisGridTypeTickMarks tickMarks { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisGridTypeGridFrequency
    {
        /// <summary>
        /// XmlText makes the frequency the element's text rather than an attribute.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisGridTypeGridLabels
    {
        [XmlAttribute]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisGridTypeGridLines
    {
        [XmlAttribute]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisGridTypeTickMarks
    {
        [XmlAttribute]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisBaseTypeAxisLabel
    {
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisBaseTypeAxisLine
    {
        /// <summary>
        /// Written by member name, for example position="Bottom"; an unset value is NoAxis.
        /// </summary>
        [XmlAttribute]
        public axisBaseTypeAxisLinePosition position { get; set; }

        [XmlAttribute("position-tickmark")]
        public string positionticmark { get; set; }

        /// <summary>
        /// legend-width is written only when legendWidthSpecified is true, and reading sets that
        /// flag when the attribute is present, following the XmlSerializer Specified convention.
        /// </summary>
        [XmlAttribute("legend-width")]
        public double legendWidth { get; set; }

        [XmlIgnore]
        public bool legendWidthSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum axisBaseTypeAxisLinePosition
    {
        NoAxis,
        Crossed,
        Left,
        Bottom,
    }

    /// <summary>
    /// Adds color, line style and a display flag to the valueType members.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisBaseTypeMarker : valueType
    {
        [XmlAttribute]
        public string color { get; set; }

        [XmlAttribute]
        public traceLineStyle linestyle { get; set; }

        [XmlAttribute]
        public bool display { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class axisBaseTypePlotEquations
    {
        /// <summary>
        /// Repeated plotEquation elements with no wrapper element.
        /// </summary>
        [XmlElement("plotEquation")]
        public plotEquation[] plotEquation { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class plotEquation
    {
        /// <summary>
        /// Each entry is its own math element inside the plotEquation.
        /// </summary>
        [XmlElement("math")]
        public mathType[] math { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class trace2DType
    {
        [XmlAttribute("num-of-points")]
        public string numofpoints { get; set; }

        public traceStyleType traceStyle { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class trace3DType
    {
        public traceStyleType traceStyle { get; set; }

        [XmlAttribute("surface-fill")]
        public string SurfaceFill { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class traceStyleType
    {
        /// <summary>
        /// The traceStyle element's text is the member name, for example Points; color and the
        /// other values are attributes.
        /// </summary>
        [XmlText]
        public traceStyleEnumCommonType Value { get; set; }

        [XmlAttribute]
        public string color { get; set; }

        [XmlAttribute]
        public traceLineStyle linestyle { get; set; }

        [XmlAttribute]
        public double lineweight { get; set; }

        [XmlAttribute]
        public traceSymbolType symbol { get; set; }

        [XmlAttribute("symbol-frequency")]
        public uint symbolfrequency { get; set; }

        [XmlAttribute]
        public double symbolweight { get; set; }
    }

    /// <summary>
    /// The serializer writes member names, so renaming a member changes the saved files and stops
    /// files saved earlier from reading back.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum traceStyleEnumCommonType
    {
        Line, Points, Bar, SolidBar, Stem, Step, Draw, Error, OriginLine, ScatterPlot, MeshSurface, HistogramList,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum traceLineStyle
    {
        Line, NoLine, Dash, Dot, DotDash,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum traceSymbolType
    {
        NoSymbol, FilledCircle, UnfilledCircle, FilledSquare, UnfilledSquare, FilledDiamond, UnfilledDiamond,
        FilledTriangle, UnfilledTriangle, Plus, Xsymbol,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum colorSchemeType
    {
        Temperature,
        ColorlessContour,
    }

    /// <summary>
    /// A contour plot carries a single plotEquation element, while Plot3DType has a plotEquations
    /// wrapper holding plotEquation items.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class contourPlotType : IMC14AnnotationProvider
    {
        public axes3Type axes { get; set; }

        public contourPlotTypeContour contour { get; set; }

        public SizeType graphsize { get; set; }

        public plotEquation plotEquation { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class contourPlotTypeContour
    {
        /// <summary>
        /// Written by member name; an unset value is Temperature.
        /// </summary>
        [XmlAttribute("color-scheme")]
        public colorSchemeType colorscheme { get; set; }

        [XmlAttribute("show-labels")]
        public bool showlables { get; set; }

        [XmlAttribute]
        public traceLineStyle linestyle { get; set; }

        [XmlAttribute]
        public string color { get; set; }

        [XmlAttribute]
        public double lineweight { get; set; }
    }

    /// <summary>
    /// A 3D plot uses trace3DType for its traces and stores the camera as a matrix plus a camera
    /// type.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class Plot3DType : IMC14AnnotationProvider
    {
        public axes3Type axes { get; set; }

        [XmlArrayItem("trace")]
        public trace3DType[] traces { get; set; }

        [XmlArrayItem("plotEquation")]
        public plotEquation[] plotEquations { get; set; }

        public SizeType graphsize { get; set; }

        public MatrixOfDoubles CameraTransformMatrix { get; set; }

        /// <summary>
        /// Always written; an unset value is Perspective.
        /// </summary>
        [XmlAttribute("camera-type")]
        public Plot3DTypeCameraType CameraType { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum Plot3DTypeCameraType
    {
        Perspective,
        Orthogonal,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class matrix
    {
        private static XmlSerializer _xmlSerializer;

        /// <summary>
        /// Created on first use and then kept. The framework does not cache an XmlSerializer built
        /// with an XmlRootAttribute, so building one per call would generate a new serializer
        /// assembly each time. The root element is matrix in the old math namespace, which
        /// overrides the class's own XmlType namespace.
        /// </summary>
        public static XmlSerializer XmlSerializer
        {
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(matrix), new XmlRootAttribute("matrix") { Namespace = "http://schemas.selnozo.com/math30" })); }
        }

        [XmlAttribute]
        public int rows { get; set; }

        /// <summary>
        /// Items holds the cells column after column, so the cell at row r and column c is Items[c
        /// * rows + r]. With rows 2, row 1 of column 0 is Items[1] and row 0 of column 1 is
        /// Items[2].
        /// </summary>
        [XmlAttribute]
        public int cols { get; set; }

        /// <summary>The elements, column after column.</summary>
        [XmlElement("real", Namespace = "http://schemas.selnozo.com/math30")]
        public string[] Items { get; set; }
    }
}
