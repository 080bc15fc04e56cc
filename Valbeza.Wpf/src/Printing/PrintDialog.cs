/*
 * Wraps the WPF print dialog so that the printer queue, print ticket, page limits and page range
 * all read and write one inner dialog instance. The page-range selection is translated to and from
 * Win32PrintRange. Callers set these values before ShowDialog and read the user's choices from the
 * same properties afterwards, because the inner dialog keeps the state across the call.
 */
using System.Printing;
using System.Windows.Controls;

namespace Valbeza.Wpf.Printing
{
    /// <summary>Which pages to print.</summary>
    public enum Win32PrintRange
    {
        AllPages,
        Selection,
        PageNums,
        CurrentPage,
    }

    /// <summary>The print dialog, with the printer, ticket and page range the document prints with.</summary>
    public class PrintDialog
    {
        /// <summary>
        /// There is one inner dialog per wrapper, so values set before ShowDialog are what the
        /// dialog opens with.
        /// </summary>
        private readonly System.Windows.Controls.PrintDialog _dialog = new System.Windows.Controls.PrintDialog();

        public PrintQueue PrintQueue { get { return _dialog.PrintQueue; } set { _dialog.PrintQueue = value; } }
        public PrintTicket PrintTicket { get { return _dialog.PrintTicket; } set { _dialog.PrintTicket = value; } }
        public bool UserPageRangeEnabled { get { return _dialog.UserPageRangeEnabled; } set { _dialog.UserPageRangeEnabled = value; } }
        public uint MinPage { get { return _dialog.MinPage; } set { _dialog.MinPage = value; } }
        public uint MaxPage { get { return _dialog.MaxPage; } set { _dialog.MaxPage = value; } }
        public PageRange PageRange { get { return _dialog.PageRange; } set { _dialog.PageRange = value; } }

        /// <summary>
        /// Maps both ways: UserPages and PageNums, SelectedPages and Selection, CurrentPage and
        /// CurrentPage. Any other selection reads as AllPages, and any other enum value is written
        /// as AllPages.
        /// </summary>
        public Win32PrintRange PrintRange
        {
            get
            {
                switch (_dialog.PageRangeSelection)
                {
                    case PageRangeSelection.UserPages: return Win32PrintRange.PageNums;
                    case PageRangeSelection.SelectedPages: return Win32PrintRange.Selection;
                    case PageRangeSelection.CurrentPage: return Win32PrintRange.CurrentPage;
                    default: return Win32PrintRange.AllPages;
                }
            }
            set
            {
                switch (value)
                {
                    case Win32PrintRange.PageNums: _dialog.PageRangeSelection = PageRangeSelection.UserPages; break;
                    case Win32PrintRange.Selection: _dialog.PageRangeSelection = PageRangeSelection.SelectedPages; break;
                    case Win32PrintRange.CurrentPage: _dialog.PageRangeSelection = PageRangeSelection.CurrentPage; break;
                    default: _dialog.PageRangeSelection = PageRangeSelection.AllPages; break;
                }
            }
        }

        /// <summary>
        /// Returns true when the user confirmed; the chosen printer, ticket and range are then read
        /// back through the properties.
        /// </summary>
        public bool? ShowDialog()
        {
            return _dialog.ShowDialog();
        }
    }
}
