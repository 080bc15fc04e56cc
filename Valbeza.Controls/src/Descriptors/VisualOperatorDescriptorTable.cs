/*
 * Builds the table of vector and matrix operators that the ribbon lists. The constructor adds
 * seven entries through a private Add that wraps each canonical name, display text and description
 * in a descriptor with one category key. The base Add then keys each descriptor by its canonical
 * name. Default shares one instance that is built on first use.
 */
namespace Valbeza.Controls
{
    /// <summary>The operators that the ribbon's operator lists offer, keyed by canonical name.</summary>
    public class VisualOperatorDescriptorTable : VisualDescriptorTableBase
    {
        private static VisualOperatorDescriptorTable _default;

        public static VisualOperatorDescriptorTable Default
        {
            // Built on first read; other instances can still be constructed, and each one adds its
            // own seven entries.
            get { return _default ?? (_default = new VisualOperatorDescriptorTable()); }
        }

        public VisualOperatorDescriptorTable()
        {
            Add("CROSSPRODUCT", "a \u00d7 b", "Cross product of two 3-element vectors");
            Add("DETERMINANT", "|M|", "Determinant of a square matrix");
            Add("MATRIX_COLUMN", "M\u27e8i\u27e9", "Column i of a matrix");
            Add("MATRIX_INDEX", "M\u1d62,\u2c7c", "Element of a vector or matrix");
            Add("MATRIX_ROW", "M\u27e8\u27e8i\u27e9\u27e9", "Row i of a matrix");
            Add("MATRIX_TRANSPOSE", "M\u1d40", "Transpose of a matrix");
            Add("VECTORIZATION", "f(M)\u2192", "Applies the operation element by element");
        }

        private void Add(string canonicalName, string displayName, string description)
        {
            // Every operator here gets the key VectorAndMatrixCategory, so FilterByCategoryKey
            // with that key accepts all seven.
            var descriptor = new VisualSymbolDescriptor { CanonicalName = canonicalName, DisplayName = displayName, Description = description };
            descriptor.CategoryKeys.Add("VectorAndMatrixCategory");
            Add(descriptor);
        }
    }
}
