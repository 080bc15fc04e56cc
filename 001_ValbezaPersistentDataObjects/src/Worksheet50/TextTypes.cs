// The new worksheet format's text classes (worksheet50 schema): the text region keeps its
// content as a FlowDocument, which the package writer saves as XAML.
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Documents;
    using System.Xml.Serialization;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.PersistentData;

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class textType : IMC14AnnotationProvider
    {
        private readonly List<string> _fontNames = new List<string>();

        [XmlAttribute("is-text-block")]
        public bool istextblock { get; set; }

        [XmlIgnore]
        public FlowDocument Document { get; set; }

        /// <summary>The regions embedded in the text, each with its caret position.</summary>
        [XmlIgnore]
        public IEnumerable<IRegionType> Regions { get; set; }

        [XmlIgnore]
        public int VisualNumberOfLines { get; set; }

        [XmlIgnore]
        public IList<string> FontNames { get { return _fontNames; } }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }

        public void AddAnnotation(MC14ConversionAnnotationType annotation)
        {
            this.AddMC14ConversionLossAnnotations(annotation);
        }

        public void AddFontName(string fontName)
        {
            if (!_fontNames.Contains(fontName))
                _fontNames.Add(fontName);
        }

        /// <summary>The number of symbols from the document's start to position.</summary>
        public static int GetOffsetToPosition(FlowDocument document, TextPointer position)
        {
            if (position == null || !ReferenceEquals(position.DocumentStart, document.ContentStart.DocumentStart))
                throw new System.ArgumentException("The position is not in the document.");
            return document.ContentStart.GetOffsetToPosition(position);
        }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class textEmbeddedRegionType : regionBase
    {
        [XmlAttribute("text-caret-position")]
        public string textcaretposition { get; set; }
    }
}
