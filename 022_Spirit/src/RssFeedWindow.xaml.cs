using DevComponents.WpfDock;

namespace Spirit
{
    /// <summary>
    /// The dock window of the news feed: an RSSReader on the feed address of its data context
    /// (RssFeedManager.Url), which RssFeedManager docks on the right of the main window.
    /// </summary>
    public partial class RssFeedWindow : DockWindow
    {
        public RssFeedWindow()
        {
            InitializeComponent();
        }

        /// <summary>Fetches the feed again.</summary>
        public void Reload()
        {
            _reader.Reload();
        }
    }
}
