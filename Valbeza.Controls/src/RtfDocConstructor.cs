using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace Valbeza.Controls
{
    /// <summary>
    /// The worksheet's RTF output. IsRtfCopyEnabled says whether a copy puts RTF on the clipboard too;
    /// the UI test runner turns it off so that the clipboard never takes RTF with images too large for memory.
    /// </summary>
    public static class RtfDocConstructor
    {
        public static bool IsRtfCopyEnabled { get; set; } = true;

        /// <summary>Writes an RTF document with one paragraph per region text.</summary>
        public static void Save(IEnumerable<string> regionTexts, string fileName)
        {
            var document = new FlowDocument();
            foreach (string text in regionTexts)
                document.Blocks.Add(new Paragraph(new Run(text)));
            using (var stream = File.Create(fileName))
                new TextRange(document.ContentStart, document.ContentEnd).Save(stream, DataFormats.Rtf);
        }
    }
}
