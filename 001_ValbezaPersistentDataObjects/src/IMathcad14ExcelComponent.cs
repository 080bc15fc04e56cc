namespace Valbeza.PersistentDataObjects
{
    using System.Windows;
    using System.Xml;

    /// <summary>
    /// Data for an Excel component: its expressions, cell ranges, size and draw aspect.
    /// </summary>
    public interface IMathcad14ExcelComponent
    {
        /// <summary>
        /// The input expression for the Excel component.
        /// </summary>
        XmlElement InputExpression { get; }

        /// <summary>
        /// The output expression for the Excel component.
        /// </summary>
        XmlElement OutputExpression { get; }

        /// <summary>
        /// The input ranges for the Excel component
        /// </summary>
        string[] InputRanges { get; }

        /// <summary>
        /// The output ranges for the Excel component.
        /// </summary>
        string[] OutputRanges { get; }

        /// <summary>
        /// The storage path of the Excel component.
        /// WARNING:
        /// This is for compatibility with ImportedWorksheetTransformer and is due to be removed.
        /// DO NOT USE THIS METHOD
        /// </summary>
        string StoragePath { get; }

        /// <summary>
        /// The size of the Excel component.
        /// </summary>
        Size ExcelComponentSize { get; }

        /// <summary>
        /// The drawAspect of the Excel component.
        /// </summary>
        Mathcad14DrawAspect DrawAspect { get; }
    }
}
