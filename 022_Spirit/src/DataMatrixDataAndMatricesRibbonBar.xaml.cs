/*
 * Ribbon bar whose two filter handlers pick which symbol descriptors show in its vector-and-matrix
 * drop-downs. Functions are kept by a category key, and operators by membership in a fixed list of
 * seven entries taken from the default visual operator table. Both handlers pass the event
 * arguments on to SymbolDescriptorFilter.
 */
namespace Spirit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using DevComponents.WpfRibbon;
    using Valbeza.Controls;

    public partial class DataMatrixDataAndMatricesRibbonBar : RibbonBar
    {
        public DataMatrixDataAndMatricesRibbonBar()
        {
            this.InitializeComponent();
        }

        private void VectorAndMatrixFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "VectorAndMatrixCategory");
        }

        private void VectorAndMatrixOperators(object sender, FilterEventArgs e)
        {
            // The list is rebuilt from the table on each call, and a filter event is raised per
            // candidate item, so these lookups repeat for every descriptor filtered.
            object[] matrixandvectoroperators =
            {
                VisualOperatorDescriptorTable.Default["CROSSPRODUCT"],
                VisualOperatorDescriptorTable.Default["DETERMINANT"], 
                VisualOperatorDescriptorTable.Default["MATRIX_COLUMN"],
                VisualOperatorDescriptorTable.Default["MATRIX_INDEX"], 
                VisualOperatorDescriptorTable.Default["MATRIX_ROW"],
                VisualOperatorDescriptorTable.Default["MATRIX_TRANSPOSE"], 
                VisualOperatorDescriptorTable.Default["VECTORIZATION"],
            }; 
            SymbolDescriptorFilter.FilterByCanonicalName(e,matrixandvectoroperators);

        }

        internal DimensionSelectorButton Part_DataAndMatrices_InsertMatrix_DimensionSelector;
        internal DimensionSelectorButton Part_DataAndMatrices_InsertTable_DimensionSelector;
        internal ButtonDropDown vectorAndMatrixOperatorsDropdown;
        internal ButtonDropDown vectorAndMatrixFunctionsDropdown;
    }
}
