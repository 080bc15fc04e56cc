/*
 * Code-behind for the find-and-replace control. Pressing Return in the find box runs the Find Next
 * button's command, and pressing it in the replace box runs the Replace button's command, so the
 * keyboard does what a click would. GetProperties fetches the shared find settings object held by
 * the application's main window.
 */
namespace Spirit
{
    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Valbeza;
    using Valbeza.Controls.Core;

    #endregion

    /// <summary>
    /// Interaction logic for FindControl.xaml
    /// </summary>
    public partial class FindControl : UserControl
    {
        #region Constructor

        public FindControl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Private

        private FindUserProperties GetProperties()
        {
            // The as-cast yields null when the main window is not a SpiritMainWindow.
            SpiritMainWindow mainWindow = Application.Current.MainWindow as SpiritMainWindow;
            DebugTools.DevAssert(null != mainWindow);
            return mainWindow.FindProperties;
        }
        #endregion

        #region Event Handlers
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return != e.Key)
            {
                return;
            }
            DebugTools.DevAssert(this.ReplaceWithText == sender || this.FindTextBox == sender);
            DevComponents.WpfRibbon.ButtonDropDown buttonToActivate
                = (this.ReplaceWithText == sender
                ) ? this.ReplaceButton : this.FindNextButton;
            // The command runs only when it accepts the button's parameter, but the key is still
            // marked handled below either way.
            if (buttonToActivate.Command.CanExecute(buttonToActivate.CommandParameter))
            {
                buttonToActivate.Command.Execute(buttonToActivate.CommandParameter);
            }
            e.Handled = true; //to prevent automatic line break in the document when return is pressed
        }
        #endregion
    }
}
