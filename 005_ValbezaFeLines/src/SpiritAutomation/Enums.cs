namespace Valbeza.SpiritAutomation
{
    // Values that the scripts pass to the automation objects; FeLines lists them (enums command).

    public enum NumberStyles
    {
        General,
        Decimal,
        Scientific,
        Engineering
    }

    public enum ExponentStyles
    {
        Power,
        Letter
    }

    /// <summary>The imaginary unit's symbol.</summary>
    public enum ComplexStyles
    {
        I,
        J
    }

    public enum FontStyles
    {
        Normal,
        Italic,
        Oblique
    }

    public enum FontWeights
    {
        Normal,
        Bold
    }

    public enum TextDecorations
    {
        None,
        Underline,
        Strikethrough,
        Overline,
        Baseline
    }

    public enum CaretSizes
    {
        Small,
        Large
    }

    public enum TraceRendererType
    {
        Line,
        Points,
        Bars,
        Stems,
        Steps
    }

    /// <summary>The main window's document events that SpiritApplicationApi.EventListener counts.</summary>
    public enum SpiritApplicationEventNames
    {
        DocumentRenamed,
        DocumentClosed,
        DocumentSaved,
        DocumentModified
    }

    /// <summary>The automation server's class, for scripts that start it by COM.</summary>
    public static class ProgIds
    {
        public const string Application = "{A00E8B95-D415-433F-A04E-D298A54A7BB7}";
    }

    /// <summary>The kinds of region a worksheet holds, by the names the scripts use.</summary>
    public static class RegionType
    {
        public static readonly string Math = "Math";
        public static readonly string Text = "Text";
        public static readonly string Plot = "Plot";
        public static readonly string Image = "Image";
        public static readonly string SolveBlock = "SolveBlock";
        public static readonly string ExcelComponent = "ExcelComponent";
    }
}
