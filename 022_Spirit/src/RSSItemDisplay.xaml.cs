using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// Single item display in the RSS box
    /// </summary>
    public partial class RSSItemDisplay : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(RSSItemDisplay));

        public static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register("Url", typeof(string), typeof(RSSItemDisplay));

        public static readonly DependencyProperty ImageUrlProperty =
           DependencyProperty.Register("ImageUrl", typeof(string), typeof(RSSItemDisplay));

        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date", typeof(DateTime), typeof(RSSItemDisplay));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(RSSItemDisplay));

        #endregion
        #region Dependency Properties

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        #endregion

        public RSSItemDisplay()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when the hyperlink on this item is clicked. Starts a 
        /// browser at the hyperlink address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigateHyperlink(object sender, RoutedEventArgs e)
        {
            // No URL means nothing to open.
            if (this.Url == null)
                return;

            try
            {
                var uri = new Uri(this.Url);

                // Check URLs scheme before sending contents to a browser.
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    Process.Start(this.Url);
                }
            }
            catch (Exception)
            {
                // Don't allow third party access to exception messages
            }
        }
    }

    #region XAML Converters

    /// <summary>
    /// Turns feed description HTML into plain text for display.
    /// </summary>
    class DescriptionConverter : System.Windows.Data.IValueConverter
    {
        static System.Text.RegularExpressions.MatchEvaluator RemoveTagEvaluator = new System.Text.RegularExpressions.MatchEvaluator((System.Text.RegularExpressions.Match match) =>
            {
                return "";
            });

        /// <summary>
        /// Replaces a numeric entity with its character; values out of the Unicode range or too
        /// large for int become empty.
        /// </summary>
        static System.Text.RegularExpressions.MatchEvaluator HtmlEntityEvaluator = new System.Text.RegularExpressions.MatchEvaluator((System.Text.RegularExpressions.Match match) =>
            {
                string character = ""; ;
                try // char.ConvertFromUtf32() will throw exception if input string is with wrong HTML escape characters ( such as "&#h4567" ) 
                {
                    string digitsString = match.Groups["digits"].Value;
                    int digits = int.Parse(digitsString);
                    character = char.ConvertFromUtf32(digits);
                }
                catch (Exception)
                {
                    // nothing to do
                }
                return character;
            });

        #region IValueConverter Members
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;
            if (stringValue == null)
                return null;
            // Text from "Tagged:" on is dropped; at index 0 nothing is cut.
            int taggedIndex = stringValue.IndexOf("Tagged:");
            if (taggedIndex > 0)
            {
                // remove the description and keep the post only
                stringValue = stringValue.Substring(0, taggedIndex);
            }

            // get rid of tags and format the string

            // view: http://www.microsoft.com/silverlight/resources/forums/thread_display.aspx?fm=utf-8&thrdid=137431&ref=can-hyperlink&b=1&g=0&t=1262304647

            stringValue = System.Text.RegularExpressions.Regex.Replace(stringValue, "<[^>]*>", RemoveTagEvaluator);

            // Only decimal entities like "&#65;" are decoded; named or hex entities stay as they
            // are.
            stringValue = System.Text.RegularExpressions.Regex.Replace(stringValue, @"&#(?<digits>[0-9]+)\;", HtmlEntityEvaluator);

            return stringValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new System.NotSupportedException();
        }
        #endregion
    }

    #endregion
}
