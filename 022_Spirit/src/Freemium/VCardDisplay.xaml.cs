/*
 * Shows contact details from the VCard supplied by VCardFactory, decoding the card's photo bytes
 * into a bitmap for display. The two click handlers open the Url hyperlink's address in the
 * browser or a mailto link built from the Email hyperlink. Any exception raised while starting
 * these processes is caught and dropped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Valbeza.VCard;

namespace Spirit.Freemium
{
    /// <summary>
    /// Contact Information User Control.
    /// </summary>
    public partial class VCardDisplay : UserControl
    {
        public VCardDisplay()
        {
            // The card is assigned before InitializeComponent, so bindings created while loading
            // the XAML already find it.
            VCardInstance = VCardFactory.GetInstance();
            InitializeComponent();
        }

        public VCard VCardInstance { get; private set; }

        public BitmapImage CardImage
        {
            get
            {
                // Without a photo the getter returns null; otherwise each read decodes a new
                // BitmapImage from the stored bytes.
                if (null == VCardInstance.Photo)
                {
                    return null;
                }
                BitmapImage image = new BitmapImage();
                MemoryStream stream = new MemoryStream(VCardInstance.Photo);
                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();
                return image;
            }
        }

        private void NavigateToUri(object sender, RoutedEventArgs e)
        {
            try
            {
                Uri uri = Url.NavigateUri;
                // default to the http: scheme if not given
                if (uri.ToString().ToLowerInvariant().IndexOf("://", StringComparison.Ordinal) <= 0)
                {
                    uri = new Uri("http://" + uri);
                }
                // Only http and https addresses are launched; any other scheme does nothing.
                switch (uri.Scheme)
                {
                    case "http":
                    case "https":
                        Process.Start(uri.ToString());
                        break;
                }
            }
            catch (Exception) { }
        }

        private void EmailTo(object sender, RoutedEventArgs e)
        {
            try
            {
                Uri uri = new Uri("mailto:" + Email.NavigateUri);
                Process.Start(uri.ToString());
            }
            catch (Exception) { }
        }
    }
}
