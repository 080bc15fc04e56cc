// Helpers of the conversion that the creators call and that no part held: the annotation enum and loss exception, page and plot constants.
namespace Valbeza.PersistentData
{
    /// <summary>A region of the new format as the package writer sees it.</summary>
    public interface IRegionType
    {
        object Item { get; set; }
        string[] mc14conversionlossannotations { get; set; }
    }
}

namespace Valbeza.Controls.Core.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>A region that cannot be converted; Messages name the losses.</summary>
    public class MC14ConversionLossException : Exception
    {
        /// <summary>
        /// Wraps one failure that stopped a conversion, and Messages then holds that single
        /// message.
        /// </summary>
        public MC14ConversionLossException(string message, Exception inner)
            : base(message, inner)
        {
            Messages = new[] { message };
        }

        /// <summary>
        /// Message is the loss texts joined by ", ", so {"a", "b"} gives "a, b". Messages keeps the
        /// array that was passed in, and a null array makes string.Join throw
        /// ArgumentNullException.
        /// </summary>
        public MC14ConversionLossException(string[] messages)
            : base(string.Join(", ", messages))
        {
            Messages = messages;
        }

        public IList<string> Messages { get; private set; }
    }

    public static class EnumHelper
    {
        public class EnumHelperSettings
        {
            public bool IgnoreCase { get; set; }
            public bool AssertOnParseFailure { get; set; }
        }

        /// <summary>
        /// Enum.TryParse also accepts numeric text such as "99" and comma-joined names, which can
        /// give values no member has; the IsDefined check turns those into failures. On failure,
        /// result still holds whatever Enum.TryParse produced.
        /// </summary>
        public static bool TryParse<T>(string value, out T result, EnumHelperSettings settings) where T : struct
        {
            bool parsed = Enum.TryParse(value, settings.IgnoreCase, out result) && Enum.IsDefined(typeof(T), result);
            // Failures go through DebugTools.DevAssert only when the settings ask for it; either
            // way the caller gets false.
            if (!parsed && settings.AssertOnParseFailure)
                DebugTools.DevAssert(false, string.Format("{0} is no {1}", value, typeof(T).Name));
            return parsed;
        }
    }

}

namespace Valbeza.PersistentDataObjects
{
    /// <summary>What a conversion lost or changed; written on the region as its name.</summary>
    public enum MC14ConversionAnnotationType
    {
        /// <summary>
        /// Members take the values 0, 1, 2 and so on in declaration order, so inserting a name in
        /// the middle renumbers every later member. Code that works with names is not affected.
        /// </summary>
        EmbeddedRegionNoPrimeFeature, ImportWizardRead, ImportWizardReadBin, ImportWizardReadBlanks, InputFileRead,
        InputFileUnsupportedBase, InputFileUnsupportedLotus, InputFileUnsupportedMatlab, LostCollapsedAreaInfo,
        LostExpandedAreaInfo, MC14_ESB_EMBEDDED_OLE_DETECTED_IN_TEXT_REGION, MC14_ESB_EMPTY, MC14_ESB_SUBSCRIPT_IN_TEXT_REGION,
        MC14_ESB_SUPERSCRIPT_IN_TEXT_REGION, OutputFileUnsupportedBase, OutputFileUnsupportedLotus, OutputFileUnsupportedMatlab,
        OutputFileWrite, Plot2D3DAxesLabelMathcad14FeatureLoss, Plot2DDrawTraceIsNotSupported, Plot2DSecondYAxisNoPrimeFeature,
        Plot2DStepTraceIsNotSupported, Plot3DBarTraceMathcad14FeatureLoss, Plot3DCoordianteSystemNotRectangularNoPrimeFeature,
        Plot3DMixedContourAnd3DPlotsNoPrimeFeatures, Plot3DMoreThanOneContourNoPrimeFeature, Plot3DPatchTraceMathcad14FeatureLoss,
        Plot3DVectorFieldTraceMathcad14FeatureLoss, PlotBarTraceIsNotSupportedInPolarPlot,
        PlotBarTraceWithoutFilledSpacesIsNotSupportedInPolarPlot, PlotDataPointLocationNotSupported, PlotDataPointSkipFeatureLoss,
        PlotDrawTraceIsNotSupportedInPolarPlot, PlotErrorTraceIsNotSupportedInPolarPlot, PlotStemTraceIsNotSupportedInPolarPlot,
        PlotStepTraceIsNotSupportedInPolarPlot, PolarPlotMarkersNoPrimeFeature, String_blankstring, String_conversion_note_BadGiven,
        String_conversion_note_MovedDefinition, String_conversion_note_NotationDefaults, String_conversion_note_OdesolveMethod,
        String_conversion_note_Picture_6, TableBehavior, TablesPointwiseEval,
    }

}

namespace Valbeza.Serialization
{
    using System.Linq;

    public static class SpiritResolver
    {
        /// <summary>An XPath of the prefixed steps after start, e.g. ".//ml:apply/ml:id".</summary>
        public static string SimpleXpathCreator(string start, string prefix, params string[] steps)
        {
            // Each step gets the prefix, the steps are joined by "/", and start is put in front
            // unchanged, so start must end with its own separator. With no steps, the result is
            // start alone.
            return start + string.Join("/", steps.Select(s => prefix + ":" + s));
        }
    }
}

namespace Valbeza.Controls.Core
{
    using System.Windows.Media.Media3D;

    /// <summary>Page sizes in device-independent pixels (1/96 inch).</summary>
    public static class PageLayoutConstants
    {
        /// <summary>
        /// MmDip converts millimetres: 96 / 25.4 ≈ 3.7795 pixels per mm.
        /// </summary>
        private const double Dip = 96, MmDip = 96 / 25.4;

        /// <summary>
        /// Legal is 8.5 in = 816, Tabloid is 11 in = 1056 and A4 is 210 mm ≈ 793.7. Any size not
        /// listed gets the 816 default.
        /// </summary>
        public static double GetPageWidth(PageSize size)
        {
            switch (size)
            {
                case PageSize.Legal: return 8.5 * Dip;
                case PageSize.Tabloid: return 11 * Dip;
                case PageSize.A3: return 297 * MmDip;
                case PageSize.A4: return 210 * MmDip;
                case PageSize.A5: return 148 * MmDip;
                default: return 8.5 * Dip;
            }
        }

        /// <summary>
        /// Legal is 14 in = 1344, Tabloid is 17 in = 1632 and A4 is 297 mm ≈ 1122.5. Any size not
        /// listed gets 11 in = 1056.
        /// </summary>
        public static double GetPageHeight(PageSize size)
        {
            switch (size)
            {
                case PageSize.Legal: return 14 * Dip;
                case PageSize.Tabloid: return 17 * Dip;
                case PageSize.A3: return 420 * MmDip;
                case PageSize.A4: return 297 * MmDip;
                case PageSize.A5: return 210 * MmDip;
                default: return 11 * Dip;
            }
        }

        /// <summary>The header and footer width: the page's width in its orientation less one inch of margins.</summary>
        public static double GetHFWidth(PageSize size, PageOrientation orientation)
        {
            // Landscape uses the page height as the width. So A4 landscape gives 1122.5 − 96 ≈
            // 1026.5, and A4 portrait gives 793.7 − 96 ≈ 697.7.
            double width = orientation == PageOrientation.Landscape ? GetPageHeight(size) : GetPageWidth(size);
            return width - Dip;
        }

        /// <summary>The grid cell: 1/16 inch, or 1.5 mm on metric paper.</summary>
        public static double GetHFGridCellSize(PageSize size)
        {
            // A3, A4 and A5 get 1.5 × 3.7795 ≈ 5.67 pixels; every other size gets 96 / 16 = 6
            // pixels.
            return size == PageSize.A3 || size == PageSize.A4 || size == PageSize.A5 ? 1.5 * MmDip : Dip / 16;
        }
    }

    public static class PlotCommonConstants
    {
        /// <summary>
        /// The weights are in increasing order, and GetPlotLineThickness depends on that order.
        /// </summary>
        public enum PlotLineTicknessType { Thin, Medium, Thick, ExtraThick, MaximalThick }

        public const double PlotsGraphMinWidth = 40;
        public const double PlotsGraphMinHeight = 40;

        /// <summary>
        /// The camera sits 10 units out on +z, looks back at the origin and keeps +y up on screen.
        /// </summary>
        public static readonly Point3D Plot3DCameraPosition = new Point3D(0, 0, 10);
        public static readonly Vector3D Plot3DCameraLookDirection = new Vector3D(0, 0, -10);
        public static readonly Vector3D Plot3DCameraUpDirection = new Vector3D(0, 1, 0);

        /// <summary>Logical plot axes (z up) to the visual ones (y up), and back.</summary>
        public static readonly MatrixTransform3D Plot3DLogicalToVisualTransform =
            new MatrixTransform3D(new Matrix3D(1, 0, 0, 0, 0, 0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1));
        /// <summary>
        /// WPF multiplies a row vector by the matrix. So the transform above maps logical (x, y, z)
        /// to visual (x, z, −y), for example (1, 2, 3) to (1, 3, −2). This one maps (x, y, z) to
        /// (x, −z, y), taking (1, 3, −2) back to (1, 2, 3), so each is the other's inverse.
        /// </summary>
        public static readonly MatrixTransform3D Plot3DVisualToLogicalTransform =
            new MatrixTransform3D(new Matrix3D(1, 0, 0, 0, 0, 0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1));

        /// <summary>The line thickness of a weight.</summary>
        public static double GetPlotLineThickness(PlotLineTicknessType type)
        {
            // The enum position plus one: Thin is 1, Medium is 2 and MaximalThick is 5.
            return ((int)type + 1) * 1.0;
        }
    }
}

namespace Valbeza.Controls.ViewModel
{
    using System.ComponentModel;
    using System.Xml;

    /// <summary>
    /// ConvertFromString hides the base method with new instead of overriding it. Only calls made
    /// through an XmlBooleanConverter-typed reference reach it; calls through a TypeConverter or
    /// BooleanConverter reference get the base behavior.
    /// </summary>
    public class XmlBooleanConverter : BooleanConverter
    {
        /// <summary>xsd:boolean text ("true", "1", ...); an empty value is false.</summary>
        public new object ConvertFromString(string text)
        {
            // Null or empty text gives false. Other text is trimmed and lowercased first, so "
            // True " is true, and text that is not xsd:boolean throws a FormatException.
            return !string.IsNullOrEmpty(text) && XmlConvert.ToBoolean(text.Trim().ToLowerInvariant());
        }
    }
}

namespace Valbeza.Core
{
    using System.Windows;
    using System.Windows.Media;
    using Valbeza.PersistentDataObjects;

    /// <summary>The default text format of a text region: 10 pt Arial in black.</summary>
    public class TextFormat
    {
        public FontFamily FontFamily { get; set; } = new FontFamily("Arial");
        /// <summary>
        /// 10 points at 96/72 pixels per point ≈ 13.33 pixels.
        /// </summary>
        public double FontSize { get; set; } = 10 * 96 / 72.0;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;
        public Brush Foreground { get; set; } = Brushes.Black;

        /// <summary>
        /// Sets the five values on the region's document itself. WPF property inheritance passes
        /// them down to blocks and inlines that do not set their own.
        /// </summary>
        public void ApplyAllTextFormatValuesToControl(textType region)
        {
            var document = region.Document;
            document.FontFamily = FontFamily;
            document.FontSize = FontSize;
            document.FontWeight = FontWeight;
            document.FontStyle = FontStyle;
            document.Foreground = Foreground;
        }
    }
}
