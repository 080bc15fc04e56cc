/*
 * Shows a document's inputs and outputs in two dockable list views, each backed by a
 * ListCollectionView grouped by Region that is rebuilt whenever EngineeringDocument is set.
 * Selecting a row brings it into view, shows the item in the worksheet and records its region in
 * _selectedRegion. That region is marked through an attached property while the window is active
 * and unmarked when it is deactivated. Selection is exclusive across the two lists. A column
 * header click cycles that column's sort through its ColumnViewModel. When a row loses focus under
 * an Alias sort, the item is repositioned and reselected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevComponents.WpfDock;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.IO;
using Valbeza.Wpf;
using System.Linq;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for InputOutputDesignationWindow.xaml
    /// </summary>
    public partial class InputOutputDesignationWindow : DockWindow
    {
        /// <summary>
        /// One shared description instance is added to both views and re-added after a clear to
        /// force regrouping.
        /// </summary>
        private static readonly PropertyGroupDescription _groupByRegion = new PropertyGroupDescription("Region");
        public static readonly DependencyProperty EngineeringDocumentProperty =
        DependencyProperty.Register("EngineeringDocument", typeof(IEngineeringDocument), typeof(InputOutputDesignationWindow),
            new PropertyMetadata(EngineeringDocumentChanged));

        /// <summary>
        /// The read-only keys let only this class assign the views, through the private setters.
        /// </summary>
        private static readonly DependencyPropertyKey _inputCollectionPropertyKey =
            DependencyProperty.RegisterReadOnly("InputCollection", typeof(ListCollectionView), typeof(InputOutputDesignationWindow),
                new FrameworkPropertyMetadata());
        public static readonly DependencyProperty InputCollectionProperty = _inputCollectionPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey _outputCollectionPropertyKey =
            DependencyProperty.RegisterReadOnly("OutputCollection", typeof(ListCollectionView), typeof(InputOutputDesignationWindow),
                new FrameworkPropertyMetadata());
        public static readonly DependencyProperty OutputCollectionProperty = _outputCollectionPropertyKey.DependencyProperty;

        /// <summary>
        /// Guards LostKeyboardFocusHandler against re-entry while it repositions an item and
        /// reselects it.
        /// </summary>
        bool _handling = false;
        /// <summary>
        /// Region of the most recently selected item; it is marked only while this window is
        /// active.
        /// </summary>
        DependencyObject _selectedRegion;

        public InputOutputDesignationWindow()
        {
            Name = "InputOutputWindow";
            DefineFloatingRectangle();
            this.InitializeComponent();
        }

        private FrameworkElement GetRootElement() 
        {
            return this._rootElement;
        }

        private void DefineFloatingRectangle()
        {
            FloatingRect = new Rect(1000, 300, 195, 250);
        }

        /// <summary>
        /// True for this window itself or for a tab group whose selected tab is this window.
        /// </summary>
        private bool IsThisDockWindowSelected(object dockControl)
        {
            return dockControl == this ||
                   ((dockControl is DockWindowGroup) && (dockControl as DockWindowGroup).SelectedDockWindow == this);
        }

        public void HandleAfterDockedEvent(Object sender, DockRoutedEventArgs args)
        {
            if (IsThisDockWindowSelected(args.DockControl))
            {
                SetFocus();
            }
        }

        public bool SetFocus()
        {
            return GetRootElement().Focus();
        }

        /// <summary>
        /// The help binding is added only if missing, so repeated opens don't duplicate it. Without
        /// a parent group the assertion fails, but the window still opens.
        /// </summary>
        public void OpenWindow(CommandBinding helpCommandBinding)
        {
            var rootElement = GetRootElement();
            var parentDockWindowGroup = rootElement.GetParent<DockWindowGroup>();
            if (Valbeza.DebugTools.AssertNotNull(parentDockWindowGroup).Passed)
            {
                parentDockWindowGroup.Uid = rootElement.Uid;
                if (!parentDockWindowGroup.CommandBindings.Contains(helpCommandBinding))
                {
                    parentDockWindowGroup.CommandBindings.Add(helpCommandBinding);
                }
            }
            Open();
        }

        /// <summary>
        /// WPF gives containers removed from a view a placeholder DataContext whose text is
        /// "{DisconnectedItem}"; such elements are skipped.
        /// </summary>
        private bool IsDisconnectedItem(FrameworkElement frameworkElement)
        {
            return frameworkElement.DataContext.ToString() == "{DisconnectedItem}";
        }

        /// <summary>
        /// Two-step click: a row that isn't selected becomes selected, and a click on the already
        /// selected row shows its item in the worksheet. Focus moves to the list unless the box
        /// already holds keyboard focus.
        /// </summary>
        private void PreMouseDown(TextBox box)
        {
            var item = box.DataContext as IOItem;
            if (IsDisconnectedItem(box) || DebugTools.AssertNotNull(item).Failed)
            {
                return;
            }

            var listView = item.IsInput ? InputsListView : OutputsListView;
            if (!box.IsKeyboardFocusWithin)
            {
                listView.Focus();
            }
            if (listView.SelectedItem != item)
            {
                listView.SelectedItem = item;
            }
            else
            {
                ShowIOItemInWorksheet(item);
            }
        }

        /// <summary>
        /// Fresh views replace the old ones on every change; a null document fails the assertion
        /// and keeps the previous views.
        /// </summary>
        private static void EngineeringDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputOutputDesignationWindow self = (InputOutputDesignationWindow) d;
            if (DebugTools.AssertNotNull(e.NewValue).Failed) return;
            var engineeringDocument = (IEngineeringDocument) e.NewValue;
            self.InputCollection = new ListCollectionView(engineeringDocument.Inputs);
            self.OutputCollection = new ListCollectionView(engineeringDocument.Outputs);

            if (self.InputCollection.GroupDescriptions != null)
            {
                self.InputCollection.GroupDescriptions.Add(_groupByRegion);
            }

            if (self.OutputCollection.GroupDescriptions != null)
            {
                self.OutputCollection.GroupDescriptions.Add(_groupByRegion);
            }
        }


        /// <summary>
        /// Runs only when the list is sorted by Alias. An item alone in its group is moved by an
        /// edit and commit, which re-sorts just that item. Otherwise all groups are rebuilt by
        /// clearing and re-adding the region grouping, or by Refresh if there is none. The item is
        /// then reselected.
        /// </summary>
        private void LostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_handling)
                return;
            _handling = true;
            try
            {
                var textblock = sender as FrameworkElement;
                if (textblock == null)
                {
                    return;
                }

                var item = textblock.DataContext as IOItem;
                if (IsDisconnectedItem(textblock) || DebugTools.AssertNotNull(item).Failed)
                {
                    return;
                }

                var collection = item.IsInput ? this.InputCollection : this.OutputCollection;

                // Unsorted views and views sorted by any other first property are left untouched.
                if (collection.SortDescriptions.Count <= 0 || collection.SortDescriptions[0].PropertyName != "Alias")
                {
                    return;
                }

                // Groups is null when the view is not grouped, which leads to the full regroup
                // below.
                var group = collection.Groups == null
                    ? null
                    : collection.Groups.OfType<CollectionViewGroup>().FirstOrDefault(gr => gr.Items.Contains(item));
                if (@group != null && group.ItemCount == 1)
                {
                    collection.EditItem(item);
                    collection.CommitEdit();
                }
                else
                {
                    if (DebugTools.AssertNotNull(collection.GroupDescriptions).Failed)
                    {
                        collection.Refresh();
                    }
                    else
                    {
                        collection.GroupDescriptions.Clear();
                        collection.GroupDescriptions.Add(_groupByRegion);
                    }
                }

                // Reselecting the item keeps it highlighted after its position in the view
                // changes.
                var list = item.IsInput ? this.InputsListView : this.OutputsListView;
                list.SelectedItem = item;
            }
            finally
            {
                _handling = false;
            }
        }

        public IEngineeringDocument EngineeringDocument
        {
            get { return (IEngineeringDocument)GetValue(EngineeringDocumentProperty); }
            set { SetValue(EngineeringDocumentProperty, value); }
        }

        public ListCollectionView InputCollection
        {
            get { return (ListCollectionView) GetValue(InputCollectionProperty); }
            private set { SetValue(_inputCollectionPropertyKey, value); }
        }

        public ListCollectionView OutputCollection
        {
            get { return (ListCollectionView)GetValue(OutputCollectionProperty); }
            private set { SetValue(_outputCollectionPropertyKey, value); }
        }

        void ShowSelectedRegion()
        {
            if (_selectedRegion != null)
            {
                _selectedRegion.SetValue(DocumentAttachedProperties.ShowInputOutputDesignationProperty, true);
            }
        }

        void HideSelectedRegion()
        {
            if (_selectedRegion != null)
            {
                // ClearValue restores the property's default instead of writing false.
                _selectedRegion.ClearValue(DocumentAttachedProperties.ShowInputOutputDesignationProperty);
            }
        }

        /// <summary>
        /// Region marking follows activation, so the selected region shows only while this window
        /// is active.
        /// </summary>
        protected override void OnActivated(RoutedEventArgs args)
        {
            base.OnActivated(args);
            ShowSelectedRegion();
        }

        protected override void OnDeactivated(RoutedEventArgs args)
        {
            base.OnDeactivated(args);
            HideSelectedRegion();
        }

        /// <summary>
        /// The element is returned through the out parameter even when its DataContext is not an
        /// IOItem.
        /// </summary>
        private static IOItem RetrieveAssociatedIOItem(object visual, out FrameworkElement element)
        {
            element = visual as FrameworkElement;
            if (DebugTools.AssertNotNull(element).Failed)
                return null;
            var ioItem = element.DataContext as IOItem;
            return ioItem;
        }

        private void ShowIOItemInWorksheet(IOItem ioItem)
        {
            ioItem.ShowInWorksheet();
        }

        /// <summary>
        /// Shows the item only when it belongs to the currently selected region; a click in another
        /// region is left to selection handling.
        /// </summary>
        private void HandleMouseDown(Object sender, RoutedEventArgs e)
        {
            FrameworkElement listViewItem;
            var ioItem = RetrieveAssociatedIOItem(sender, out listViewItem);
            if (DebugTools.AssertNotNull(ioItem).Passed)
            {
                if (ioItem.Region == _selectedRegion)
                    ShowIOItemInWorksheet(ioItem);
            }
        }

        private void ListViewItemSelected(Object sender, RoutedEventArgs e)
        {
            FrameworkElement listViewItem;
            var ioItem = RetrieveAssociatedIOItem(sender, out listViewItem);
            if (DebugTools.AssertNotNull(ioItem).Failed) return;
            listViewItem.BringIntoView();
            ioItem.ShowInWorksheet();

            // The previous region is unmarked before _selectedRegion changes; the reverse order
            // would leave it marked.
            this.HideSelectedRegion();
            _selectedRegion = ioItem.Region;
            ShowSelectedRegion();
        }

        /// <summary>
        /// UnselectAll raises the other list's SelectionChanged with no added items, so the two
        /// handlers don't bounce.
        /// </summary>
        private void InputsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            { 
                OutputsListView.UnselectAll();
            }
        }

        private void OutputsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                InputsListView.UnselectAll();
            }
        }

        /// <summary>
        /// Sorting works only when the column's Header is a ColumnViewModel; any other header fails
        /// the assertion and is ignored.
        /// </summary>
        private void ColumnHeaderClickedHandler(Object sender, RoutedEventArgs e)
        {
            var target = sender as GridViewColumnHeader;
            if (DebugTools.AssertNotNull(target).Failed || DebugTools.AssertNotNull(target.Column).Failed
                || DebugTools.AssertNotNull(target.Column.Header).Failed)
                return;
            var viewModel = target.Column.Header as ColumnViewModel;
            if (DebugTools.AssertNotNull(viewModel).Failed)
                return;
            viewModel.SortByNextOrder();
        }
    }
}
