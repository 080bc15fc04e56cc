using System;
using System.Collections.ObjectModel;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>The pages of the worksheet (their top offsets) and the indexes of those in view.</summary>
    public class WorksheetPageManager
    {
        public WorksheetPageManager()
        {
            Pages = new ObservableCollection<double>();
            VisiblePages = new ObservableCollection<int>();
        }

        public ObservableCollection<double> Pages { get; private set; }
        public ObservableCollection<int> VisiblePages { get; private set; }

        /// <summary>Keeps as many pages as the height needs, each pageHeight high; at least one.</summary>
        public void UpdatePages(double height, double pageHeight)
        {
            int count = Math.Max(1, (int)Math.Ceiling(height / pageHeight));
            while (Pages.Count < count)
                Pages.Add(Pages.Count * pageHeight);
            while (Pages.Count > count)
                Pages.RemoveAt(Pages.Count - 1);
        }

        /// <summary>The pages between top and top + viewportHeight are the visible ones.</summary>
        public void UpdateVisiblePages(double top, double viewportHeight, double pageHeight)
        {
            VisiblePages.Clear();
            for (int i = 0; i < Pages.Count; i++)
                if (Pages[i] < top + viewportHeight && Pages[i] + pageHeight > top)
                    VisiblePages.Add(i);
        }

        public void UpdateVisiblePagesOnPageAddedIfNeeded(int index, double top, double viewportHeight, double pageHeight)
        {
            if (index >= 0 && index < Pages.Count && Pages[index] < top + viewportHeight && Pages[index] + pageHeight > top && !VisiblePages.Contains(index))
                VisiblePages.Add(index);
        }

        public void UpdateVisiblePagesOnPageRemovedIfNeeded(int index)
        {
            VisiblePages.Remove(index);
        }
    }
}
