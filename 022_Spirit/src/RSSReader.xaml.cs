using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;

namespace Spirit
{
	public partial class RSSReader : UserControl, IComponentConnector
	{
		public RSSReader()
		{
			InitializeComponent();
			// The handler is attached in the constructor and never removed, so it lives as long as
			// the control's resources.
			RssXmlDataProvider.DataChanged += OnRSSDataChanged;
		}

		private static readonly Type _typeOfThis = typeof(RSSReader);

		// This constant is used to retrieve the XmlDataProvider from the Resources collection.
		public const string RssFeedKey = "rssfeed";

		// This ViewSource is used to access the aggregated feed data that we'll build later in the OnRSSDataChanged method.
		public const string RssCollectionViewSourceKey = "rssCollectionViewSource";

		// Convenience accessor to access the XmlDataProvider.
		private XmlDataProvider RssXmlDataProvider { get { return this.Resources[RssFeedKey] as XmlDataProvider; } }

		// Convenience accessor to access the aggregated feed's CollectionViewSource.
		private CollectionViewSource RssCollectionViewSource { get { return this.Resources[RssCollectionViewSourceKey] as CollectionViewSource; } }

		// Our collection of feed items.
		private readonly List<XmlNode> _items = new List<XmlNode>();

		// The RSSFeedURL property.
		public static readonly DependencyProperty RSSFeedURLProperty = DependencyProperty.Register("RSSFeedURL", typeof(string), _typeOfThis, new PropertyMetadata(HandleUrlChange));

        public string RSSFeedURL
        {
            get { return (string)GetValue(RSSFeedURLProperty); }
            set { SetValue(RSSFeedURLProperty, value); }
        }

        public void Reload()
        {
            RssXmlDataProvider.Refresh();
        }

		// Initializes the XmlDataProvider to retrieve the feed with the given URL.
		private static void HandleUrlChange(DependencyObject target, DependencyPropertyChangedEventArgs args)
		{
			RSSReader rssUserControl = target as RSSReader;
			// A null URL leaves the previous Source in place, so clearing the property does not
			// stop the provider showing the old feed.
			if (rssUserControl.RSSFeedURL == null)
			{
				return;
			}
			// Setting Source makes the XmlDataProvider fetch the feed, and DataChanged fires when
			// the data arrives. new Uri throws on a relative or malformed string.
			rssUserControl.RssXmlDataProvider.Source = new Uri(rssUserControl.RSSFeedURL);
		}

        /// <summary>
        /// This is static so that all readers share one generator. Separate Random instances
        /// created close together can get the same seed and shuffle the same way.
        /// </summary>
        private static readonly Random random = new Random();
        
        // When we receive new data from the XmlDataProvider, we'll create a new data collection and a CollectionViewSource that will allow this class to group it and sort it by category.
        private void OnRSSDataChanged(object sender, EventArgs e)
        {
            // Clear the previous data.
            _items.Clear();

            IEnumerable<XmlNode> enumerable = RssXmlDataProvider.Data as IEnumerable<XmlNode>;
            if (enumerable == null)
            {
                // Sometimes we get a null object from the XmlDataProvider.
                // There's no way to know when the provider is done so
                // we are just ignoring this here.
                return;
            }

            /*
             * This is where we sort items by random.
             * We first assign a random number to each item, then sort on it.
             */
            var unsorted = new List<KeyValuePair<double, XmlNode>>();
            // It would be cleaner if this was a list directly here
            // but this way we don't need to actually add the random
            // number to the XML.
            foreach (XmlNode node in enumerable)
            {
                unsorted.Add(new KeyValuePair<double, XmlNode>(random.NextDouble(), node));
            }
            // Sorting on the random keys shuffles the items, so the three taken below are a random
            // pick. Math.Sign keeps the comparer from overflowing, and ties return 0, which
            // List.Sort accepts.
            unsorted.Sort(delegate(KeyValuePair<double, XmlNode> first, KeyValuePair<double, XmlNode> second)
            {
                return Math.Sign(second.Key - first.Key);
            });
            // At most three items are shown. A feed with fewer items shows them all, and an empty
            // feed leaves the list empty.
            for (int i = 0; i < 3 && i < unsorted.Count; i++)
            {
                _items.Add(unsorted[i].Value);
            }

            // This updates CollectionViewSource.
            RssCollectionViewSource.Source = _items;
            // View can still be null if nothing has read the view yet. Refresh only matters once a
            // view exists, because the same list instance is reused between loads.
            if (RssCollectionViewSource.View != null)
            {
                RssCollectionViewSource.View.Refresh();
            }
        }
	}
}
