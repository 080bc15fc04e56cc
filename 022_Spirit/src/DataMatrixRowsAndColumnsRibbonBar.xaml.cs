/*
 * Ribbon bar for deleting rows and columns and clearing cells; it only loads its markup and
 * exposes its three buttons to the assembly.
 */
namespace Spirit
{
    using DevComponents.WpfRibbon;
    using Valbeza.Controls;
    using System.Windows;
    
    public partial class DataMatrixRowsAndColumnsRibbonBar : RibbonBar
    {
        public DataMatrixRowsAndColumnsRibbonBar()
        {
            this.InitializeComponent();
        }

        internal ButtonEx Part_DataMatrixRowsAndColumnsRibbonBar_DeleteRow;
        internal ButtonEx Part_DataMatrixRowsAndColumnsRibbonBar_DeleteColumn;
        internal ButtonEx Part_DataMatrixRowsAndColumnsRibbonBar_ClearCells;
    }
}
