/*
 * Ribbon bar for separating regions, inserting page breaks and space, and deleting space or pages.
 * Its constructor only loads the markup, and the internal fields give other code in the assembly
 * access to the bar and its seven buttons.
 */
namespace Spirit
{
    using DevComponents.WpfRibbon;
using Valbeza.Controls;

    

    public partial class DocumentInsertRibbonBar : RibbonBar
    {
        public DocumentInsertRibbonBar()
        {
            this.InitializeComponent();
        }

        internal DocumentInsertRibbonBar Part_DocumentInsertRibbonBar;
        internal ButtonEx Part_DocumentInsertRibbonBar_SeparateRegions_Vertically;
        internal ButtonEx Part_DocumentInsertRibbonBar_SeparateRegions_Horizontally;
        internal ButtonEx Part_DocumentInsertRibbonBar_InsertPageBreak;
        internal ButtonEx Part_DocumentInsertRibbonBar_InsertSpace_Line;
        internal ButtonEx Part_DocumentInsertRibbonBar_InsertSpace_Page;
        internal ButtonEx Part_DocumentInsertRibbonBar_DeleteSpace;
        internal ButtonEx Part_DocumentInsertRibbonBar_DeletePage;
    }
}
