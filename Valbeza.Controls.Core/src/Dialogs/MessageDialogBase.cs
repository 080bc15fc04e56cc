using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Valbeza.Controls.Core.Dialogs
{
    /// <summary>
    /// Root of the message dialogs: a window with a message, an image and a row of buttons, each
    /// button standing for a result. The dialog closes with the result of the button clicked.
    /// Derived XAML gives the named parts through Message, Image and Buttons.
    /// </summary>
    public abstract class MessageDialogBase<T> : Window where T : struct
    {
        private readonly List<Button> _buttons = new List<Button>();

        protected MessageDialogBase(Window ownerWindow, string caption)
        {
            if (ownerWindow != null && ownerWindow.IsLoaded)
            {
                Owner = ownerWindow;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            Title = caption;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>The result of the button clicked; null while none was.</summary>
        public T? Result { get; private set; }

        protected abstract TextBlock Message { get; }
        protected abstract System.Windows.Controls.Image Image { get; }
        protected abstract ItemsControl Buttons { get; }

        /// <summary>Adds a button, labelled by the resource of that key (else the key itself), that closes with result.</summary>
        public void AddButton(string key, T result)
        {
            var button = new Button { Content = TryFindResource(key) ?? key, Tag = result, Uid = key };
            _buttons.Add(button);
        }

        /// <summary>Shows the message, the image of the icon kind and the buttons added; Enter clicks the default, Escape the cancel button.</summary>
        public void SetMessageImageAndButtons(string message, MessageBoxImage image, string defaultButtonKey, string cancelButtonKey)
        {
            if (Message != null)
            {
                Message.Text = message;
            }
            if (Image != null)
            {
                Image.Source = GetIcon(image);
                Image.Visibility = Image.Source == null ? Visibility.Collapsed : Visibility.Visible;
            }
            foreach (var button in _buttons)
            {
                button.IsDefault = button.Uid == defaultButtonKey;
                button.IsCancel = button.Uid == cancelButtonKey;
                Buttons.Items.Add(button);
            }
        }

        protected void SetDialogResultAndClose(T result)
        {
            Result = result;
            Close();
        }

        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null && button.Tag is T)
            {
                SetDialogResultAndClose((T)button.Tag);
            }
        }

        private static BitmapSource GetIcon(MessageBoxImage image)
        {
            Icon icon;
            switch (image)
            {
                case MessageBoxImage.Error: icon = SystemIcons.Error; break;
                case MessageBoxImage.Warning: icon = SystemIcons.Warning; break;
                case MessageBoxImage.Question: icon = SystemIcons.Question; break;
                case MessageBoxImage.Information: icon = SystemIcons.Information; break;
                default: return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
