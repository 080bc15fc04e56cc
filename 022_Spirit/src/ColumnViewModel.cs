/*
 * Tracks the sort direction of one grid column over a shared ListCollectionView and cycles it from
 * unsorted to ascending to descending and back to unsorted. Assigning Collection marks the model
 * as initialized and raises PropertyChanged for CurrentDirection. It also moves the
 * SortDescriptions change subscription from the old view to the new one, so a Clear made by other
 * code refreshes this column's indicator. CurrentDirection reports a direction only when the
 * view's first sort description names ColumnDataName, so that name must match the sorted row
 * property.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Spirit
{
    public class ColumnViewModel : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays false until Collection first receives a non-null view; until then CurrentDirection
        /// returns null without reading Collection.
        /// </summary>
        bool _isCollectionInitialized = false;
        /// <summary>
        /// Only Reset, which SortDescriptions raises on Clear, triggers a notification; Add and
        /// Remove changes are ignored here.
        /// </summary>
        private void HandleCollectionSortOrderCleared(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                NotifySortOrderChanged();
            }
        }

        public static readonly DependencyProperty CollectionProperty =
            DependencyProperty.Register("Collection", typeof (ListCollectionView), typeof (ColumnViewModel),
                new PropertyMetadata(OnCollectionChanged));

        private static void OnCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var @this = d as ColumnViewModel;
            if (Valbeza.DebugTools.AssertNotNull(@this).Failed) return;
            if (Valbeza.DebugTools.AssertNotNull(e.NewValue).Failed)
                return;
            // The notification is raised before the handler is rewired, so bindings re-read
            // CurrentDirection against the new view.
            @this._isCollectionInitialized = true;
            @this.NotifySortOrderChanged();
            // Unhooking the old view stops its sort clears from notifying this column once it is
            // no longer the bound collection.
            if (e.OldValue != null)
            {
                var source = ((ListCollectionView)e.OldValue).SortDescriptions as INotifyCollectionChanged;
                if (source != null)
                {
                    source.CollectionChanged -= @this.HandleCollectionSortOrderCleared;
                }
            }
            if (e.NewValue != null)
            {
                var source = ((ListCollectionView)e.NewValue).SortDescriptions as INotifyCollectionChanged;
                if (source != null)
                {
                    source.CollectionChanged += @this.HandleCollectionSortOrderCleared;
                }
            }
        }

        public ListCollectionView Collection
        {
            get { return (ListCollectionView)GetValue(CollectionProperty); }
            set { SetValue(CollectionProperty, value); }
        }

        public String ColumnDataName { get; set; }

        public void NotifySortOrderChanged()
        {
            FirePropertyChanged("CurrentDirection");
        }

        /// <summary>
        /// Requires Collection to be set. Trace: with no matching sort it adds Ascending, then
        /// Descending, then leaves the view unsorted.
        /// </summary>
        public void SortByNextOrder()
        {
            var nextSortDirection = GetNextSortDirection();

            // The own handler is detached around Clear so the Reset it raises does not notify; a
            // single notification follows at the end, after the new description is in place.
            var sortDescriptions = Collection.SortDescriptions as INotifyCollectionChanged;
            if (sortDescriptions != null)
            {
                sortDescriptions.CollectionChanged -= HandleCollectionSortOrderCleared;
            }

            // Single-column sorting is expected, and Clear removes every description, including
            // one set by another column.
            Valbeza.DebugTools.DevAssert((Collection.SortDescriptions.Count < 2));
            Collection.SortDescriptions.Clear();

            if (sortDescriptions != null)
            {
                sortDescriptions.CollectionChanged += HandleCollectionSortOrderCleared;
            }
            // A null next direction leaves the view with no sort descriptions.
            if (nextSortDirection.HasValue)
            {
                Collection.SortDescriptions.Add(new SortDescription(ColumnDataName, nextSortDirection.Value));
            }
            NotifySortOrderChanged();
        }

        /// <summary>
        /// Example: first description "Alias" Descending with ColumnDataName "Alias" gives
        /// Descending; an empty list or a first description naming another property gives null.
        /// </summary>
        public ListSortDirection? CurrentDirection
        {
            get
            {
                if (_isCollectionInitialized
                    && Valbeza.DebugTools.AssertNotNull(Collection,
                    "Unexpected situation, where collection was set, but still is null.").Passed)
                {
                    if (Collection.SortDescriptions.Count > 0)
                    {
                        var sortDescription = Collection.SortDescriptions[0];
                        if (sortDescription.PropertyName == ColumnDataName)
                        {
                            return Collection.SortDescriptions[0].Direction;
                        }
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        private ListSortDirection? GetNextSortDirection()
        {
            switch (CurrentDirection)
            {
                case null:
                    return ListSortDirection.Ascending;
                case ListSortDirection.Ascending:
                    return ListSortDirection.Descending;
                case ListSortDirection.Descending:
                    return null;
                // Only reached for a value outside the two enum members; it reports the assertion
                // and restarts as unsorted.
                default:
                    Valbeza.DebugTools.FailAssertion("Unexpected value of 'CurrentDirection' property.");
                    return null;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged(string propertyName)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null invocation.
            var onPropertyChanged = PropertyChanged;
            if (onPropertyChanged != null)
                onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
