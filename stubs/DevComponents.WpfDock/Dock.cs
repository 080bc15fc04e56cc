// Stand-in for the commercial DevComponents WPF docking library (not served): the dock site, its
// split panels, tab groups and dock windows, built on WPF's DockPanel, StackPanel, TabControl and
// TabItem, with the members that the main program (022) calls.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfDock
{
    /// <summary>The side of the dock site a window docks to (same order as WPF's Dock).</summary>
    public enum eDockSide
    {
        Left,
        Top,
        Right,
        Bottom
    }

    public class DockRoutedEventArgs : RoutedEventArgs
    {
        public DockRoutedEventArgs(object dockControl)
        {
            DockControl = dockControl;
        }

        /// <summary>What was docked: the group that now holds the window.</summary>
        public object DockControl { get; private set; }
    }

    public class CancelSourceRoutedEventArgs : RoutedEventArgs
    {
        public CancelSourceRoutedEventArgs(object source) : base(null, source) { }
    }

    /// <summary>A DockPanel whose edges hold split panels of dock window groups.</summary>
    public class DockSite : DockPanel
    {
        public event EventHandler<DockRoutedEventArgs> AfterDocked;

        /// <summary>Docks the window in a new group on the given side; false when it is already in a group.</summary>
        public bool DockWindow(DockWindow window, eDockSide side)
        {
            if (window.ParentGroup != null)
                return false;
            var group = new DockWindowGroup();
            group.Items.Add(window);
            var panel = new SplitPanel();
            SetDock(panel, (Dock)side);
            panel.Children.Add(group);
            // Docked edges come before the last child, which fills the rest.
            Children.Insert(0, panel);
            AfterDocked?.Invoke(this, new DockRoutedEventArgs(group));
            return true;
        }

        /// <summary>Takes the window out of the site and shows it in its own window at FloatingRect.</summary>
        public void FloatWindow(DockWindow window)
        {
            Detach(window);
            var rect = window.FloatingRect;
            var group = new DockWindowGroup();
            group.Items.Add(window);
            var host = new Window
            {
                Owner = Window.GetWindow(this),
                Content = group,
                Left = rect.Left,
                Top = rect.Top,
                Width = rect.Width,
                Height = rect.Height
            };
            host.Show();
        }

        /// <summary>Takes the window out of its group, dropping a group, split panel or float
        /// window that is left empty.</summary>
        public void Detach(DockWindow window)
        {
            var group = window.ParentGroup;
            if (group == null)
                return;
            group.Items.Remove(window);
            if (group.Items.Count > 0)
                return;
            var panel = group.Parent as SplitPanel;
            var host = group.Parent as Window;
            if (panel != null)
            {
                panel.Children.Remove(group);
                if (panel.Children.Count == 0)
                    Children.Remove(panel);
            }
            else if (host != null)
            {
                host.Content = null;
                host.Close();
            }
        }

        /// <summary>Sets the split panel's size across its docked edge.</summary>
        public static void SetDockSize(SplitPanel panel, double size)
        {
            var dock = GetDock(panel);
            if (dock == Dock.Left || dock == Dock.Right)
                panel.Width = size;
            else
                panel.Height = size;
        }
    }

    /// <summary>Holds the dock window groups of one docked edge.</summary>
    public class SplitPanel : StackPanel
    {
    }

    /// <summary>Dock windows as tabs.</summary>
    public class DockWindowGroup : TabControl
    {
        public DockWindow SelectedDockWindow
        {
            get { return SelectedItem as DockWindow; }
        }

        /// <summary>Selects the next tab, or the previous one when the selected tab is the last.</summary>
        public void SelectDifferentTab()
        {
            if (Items.Count < 2)
                return;
            SelectedIndex = SelectedIndex < Items.Count - 1 ? SelectedIndex + 1 : SelectedIndex - 1;
        }
    }

    /// <summary>A window that docks as a tab of a DockWindowGroup.</summary>
    public class DockWindow : TabItem
    {
        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        public bool CanDockAsDocument { get; set; }

        public bool CanFloat { get; set; }

        public bool CanTearOff { get; set; }

        /// <summary>Where the window shows when it floats.</summary>
        public Rect FloatingRect { get; set; }

        public bool IsAutoHide { get; set; }

        public bool AutoHideOpen { get; set; }

        /// <summary>The tab's image, as an image element.</summary>
        public object Image { get; set; }

        /// <summary>The tab's image, as a pack URI.</summary>
        public string ImageSource { get; set; }

        public DockWindowGroup ParentGroup
        {
            get { return Parent as DockWindowGroup; }
        }

        public event EventHandler<CancelSourceRoutedEventArgs> Closing;

        public event EventHandler Closed;

        public void Open()
        {
            Visibility = Visibility.Visible;
            if (ParentGroup != null)
                ParentGroup.SelectedItem = this;
        }

        /// <summary>Hides the window, unless CanClose is false.</summary>
        public void Close()
        {
            if (!CanClose)
                return;
            Closing?.Invoke(this, new CancelSourceRoutedEventArgs(this));
            Visibility = Visibility.Collapsed;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The window is active while it holds the keyboard focus.</summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if ((bool)e.NewValue)
                OnActivated(new RoutedEventArgs());
            else
                OnDeactivated(new RoutedEventArgs());
        }

        protected virtual void OnActivated(RoutedEventArgs e)
        {
        }

        protected virtual void OnDeactivated(RoutedEventArgs e)
        {
        }
    }
}
