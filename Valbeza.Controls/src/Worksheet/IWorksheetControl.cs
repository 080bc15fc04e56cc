using System.ComponentModel;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>The worksheet of a document: its regions laid out on pages.</summary>
    public interface IWorksheetControl : INotifyPropertyChanged
    {
        WorksheetPageManager PageManager { get; }
        int PageCount { get; }
        double WorksheetPageLayoutDisplayHeight { get; }
        WorksheetPageLayout PageLayout { get; }
        /// <summary>The region that has the focus; null when none.</summary>
        object ActiveItem { get; }
        void UpdateWorksheetLayoutOnScrollChanged(double verticalOffset, double viewportHeight);
    }
}
