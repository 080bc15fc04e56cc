/*
 * Ribbon bar for data-file and Excel access with no logic of its own: the constructor loads its
 * markup through InitializeComponent, and the internal fields let other code in the assembly reach
 * its buttons and the bar element itself.
 */
namespace Spirit
{
    using System.Windows.Forms;
    using DevComponents.WpfRibbon;
    using Valbeza.Controls;
    using System.Windows;

    public partial class DataMatrixFileAccessRibbonBar : RibbonBar
    {
        public DataMatrixFileAccessRibbonBar()
        {
            this.InitializeComponent();
        }

        internal DataMatrixFileAccessRibbonBar Part_DataMatrixFileAccessRibbonBar;
        internal ButtonEx Part_DataMatrixFileAccessRibbonBar_DataFileName;
        internal ButtonEx Part_DataMatrixFileAccessRibbonBar_ReadExcel;
        internal ButtonEx Part_DataMatrixFileAccessRibbonBar_ExcelComponent_New;
        internal ButtonEx Part_DataMatrixFileAccessRibbonBar_ExcelComponent_InputExpression;
        internal ButtonEx Part_DataMatrixFileAccessRibbonBar_ExcelComponent_OutputExpression;
    }
}
