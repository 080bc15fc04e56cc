/*
 * Raises the base collection's change notification first and then passes the same event arguments
 * to RangeChanged, so RangeChanged listeners see each change after the CollectionChanged
 * listeners.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Valbeza
{
    /// <summary>An observable collection that also reports its changes through RangeChanged.</summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public event NotifyCollectionChangedEventHandler RangeChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            var handler = RangeChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
