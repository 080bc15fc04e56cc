/*
 * Shows an error or warning message with an optional help link, using dependency properties so it
 * can be bound from XAML. Mode switches the border colour and icon between the error and warning
 * styles through ModeChanged. HasError is computed from ErrorMessage. It is announced through a
 * hand-written PropertyChanged event whenever ErrorMessage is set through its property.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Navigation;

namespace LicenseWizard
{
    public partial class ErrorMessageBox : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ErrorMessageBox));

        /// <summary>
        /// The callback runs only when Mode actually changes, not for the "Error" default, so the
        /// initial error look must come from the XAML.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register(
                "Mode",
                typeof( string ),
                typeof( ErrorMessageBox ),
                new PropertyMetadata( "Error", ModeChanged ) );

        // when Mode changes update BORDER appropriately
        private static void ModeChanged(
            DependencyObject owner,
            DependencyPropertyChangedEventArgs e )
        {
            var emb = owner as ErrorMessageBox;
            if (emb != null)
            {
                // Any value other than "Warning", including null, gets the red error style.
                if( "Warning".Equals( emb.Mode ) )
                {
                    emb.BORDER.BorderBrush = Brushes.Orange;
                    emb.WARINING_ICON.Visibility = System.Windows.Visibility.Visible;
                    emb.ERROR_ICON.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    emb.BORDER.BorderBrush = Brushes.Red;
                    emb.WARINING_ICON.Visibility = System.Windows.Visibility.Collapsed;
                    emb.ERROR_ICON.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// IncludeLink defaults to true, so the link is shown unless it is turned off.
        /// </summary>
        public static readonly DependencyProperty IncludeLinkProperty =
          DependencyProperty.Register("IncludeLink", typeof(bool), typeof(ErrorMessageBox), new PropertyMetadata(true));

        public static readonly DependencyProperty LinkProperty =
         DependencyProperty.Register("Link", typeof(string), typeof(ErrorMessageBox), new PropertyMetadata("http://www.vendor.example/olm/contacts.htm"));
        
        
        /// <summary>
        /// Derived rather than stored, so null and empty both count as no error.
        /// </summary>
        public bool HasError
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            // HasError is announced only from this setter. A binding that writes
            // ErrorMessageProperty directly bypasses it and raises no HasError change.
            set
            {
                this.SetValue(ErrorMessageProperty, value);
                FirePropertyChanged("HasError");
            }
        }

        public string Mode
        {
            get { return (string)GetValue(ModeProperty); }
            set
            {
                this.SetValue(ModeProperty, value);
            }
        }

        public bool IncludeLink
        {
            get { return (bool)GetValue(IncludeLinkProperty); }
            set
            {
                this.SetValue(IncludeLinkProperty, value);
            }
        }

        public string Link
        {
            get { return (string)GetValue(LinkProperty); }
            set
            {
                this.SetValue(LinkProperty, value);
            }
        }

        public ErrorMessageBox()
        {
            this.InitializeComponent();
        }

        private PropertyChangedEventHandler p;

        /// <summary>
        /// Subscribes and unsubscribes without a lock. Each loop reads the current delegate, builds
        /// a combined or reduced one, and swaps it in only if no other thread changed p meanwhile.
        /// Otherwise it retries with the newer value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = p;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = handler;
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref p, newHandler + value, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                PropertyChangedEventHandler handler = p;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = handler;
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref p, newHandler - value, newHandler);
                } while (handler != newHandler);
            }
        }

        private void FirePropertyChanged(string propertyName)
        {
            // Raises nothing when there are no subscribers.
            if (p != null)
            {
                p(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the URI with the system's default handler. Any failure is swallowed, and
                // e.Handled then stays false.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch
            { }

        }

    }
}
