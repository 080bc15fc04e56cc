using System.Collections.Generic;

namespace Valbeza.Controls
{
    /// <summary>
    /// A symbol that the ribbon and the function browser offer for insertion: its canonical name
    /// (the name the worksheet's math uses), the text shown, and the keys of its categories.
    /// </summary>
    public class VisualSymbolDescriptor
    {
        public VisualSymbolDescriptor()
        {
            CategoryKeys = new List<string>();
        }

        public string CanonicalName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }

        /// <summary>Resource keys of the categories, e.g. "VectorAndMatrixCategory".</summary>
        public IList<string> CategoryKeys { get; private set; }
    }
}
