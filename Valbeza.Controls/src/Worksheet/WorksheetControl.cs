using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Engine;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The worksheet: its regions one below the other, each a node of the document's engine, which
    /// is made when the first region is added. Pages follow the height of the regions.
    /// </summary>
    public class WorksheetControl : StackPanel, IWorksheetControl, IDisposable
    {
        private IEngine _engine;

        public WorksheetControl()
        {
            PageManager = new WorksheetPageManager();
            PageLayout = new WorksheetPageLayout();
            PageManager.UpdatePages(0, PageLayout.PageHeight);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>The engine is made: raised before any region is in it.</summary>
        public event Action EngineCreated;

        public IEngine Engine
        {
            get
            {
                if (_engine == null)
                {
                    _engine = EngineProvider.NewEngine();
                    // Once the engine is up to date, each region shows its value (on the control's thread).
                    _engine.OnUpToDate += upToDate => { if (upToDate) Dispatcher.BeginInvoke(new Action(() => ShowResults(0))); };
                    if (EngineCreated != null)
                        EngineCreated();
                }
                return _engine;
            }
        }
        public bool HasEngine { get { return _engine != null; } }
        public IList<WorksheetRegion> Regions { get { return Children.OfType<WorksheetRegion>().ToList(); } }
        public WorksheetPageManager PageManager { get; private set; }
        public WorksheetPageLayout PageLayout { get; private set; }
        public int PageCount { get { return PageManager.Pages.Count; } }
        public double WorksheetPageLayoutDisplayHeight { get { return PageLayout.PageHeight; } }

        public object ActiveItem
        {
            get { return Children.OfType<UIElement>().FirstOrDefault(c => c.IsKeyboardFocusWithin); }
        }

        /// <summary>Adds a region with the request below the last one and hands it to the engine after the last region's node.</summary>
        public WorksheetRegion AddRegion(string expression)
        {
            var region = new WorksheetRegion(expression);
            WorksheetRegion last = Regions.LastOrDefault();
            region.Handle = Engine.AddAfter(last == null ? 0 : last.Handle, expression, 0, 0);
            region.GotKeyboardFocus += (s, e) => OnPropertyChanged("ActiveItem");
            Children.Add(region);
            return region;
        }

        /// <summary>Gives the region a new request and hands it to the engine's node.</summary>
        public void UpdateRegion(WorksheetRegion region, string expression)
        {
            Engine.Update(region.Handle, expression, 0, 0);
            region.SetExpression(expression);
        }

        public void RemoveRegion(WorksheetRegion region)
        {
            Engine.Remove(region.Handle, 0);
            Children.Remove(region);
        }

        /// <summary>Waits up to the timeout for the engine to be up to date, then shows each region's value as far as it is computed.</summary>
        public void ShowResults(int timeoutMilliseconds)
        {
            if (!HasEngine)
                return;
            Engine.WaitUpToDateWithTimeout(timeoutMilliseconds);
            foreach (WorksheetRegion region in Regions)
                region.ShowResult(Engine.GetValueAsync(region.Handle, 0));
        }

        public void UpdateWorksheetLayoutOnScrollChanged(double verticalOffset, double viewportHeight)
        {
            PageManager.UpdateVisiblePages(verticalOffset, viewportHeight, PageLayout.PageHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size size = base.ArrangeOverride(arrangeSize);
            PageManager.UpdatePages(size.Height, PageLayout.PageHeight);
            return size;
        }

        public void Dispose()
        {
            if (_engine != null)
                _engine.Dispose();
            _engine = null;
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
