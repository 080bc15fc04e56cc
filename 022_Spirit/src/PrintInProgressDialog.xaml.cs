/*
 * Confirmation window that binds to itself, closes through DialogResult on OK or Cancel, and
 * exposes a don't-bother-me-again flag for the caller to read afterwards.
 */
namespace Spirit
{
    #region

    using System.Windows;

    #endregion

    /// <summary>
    /// Interaction logic for PrintInProgressDialog.xaml
    /// </summary>
    public partial class PrintInProgressDialog : Window
    {
        #region Private Data

        private bool _dontBotherMeAgain;

        #endregion

        #region Constructor

        public PrintInProgressDialog()
        {
            this.InitializeComponent();
            // Binding to itself lets the XAML reach DontBotherMeAgain directly.
            this.DataContext = this;
        }

        #endregion

        #region Public Properties

        public bool DontBotherMeAgain
        {
            get { return this._dontBotherMeAgain; }
            set { this._dontBotherMeAgain = value; }
        }

        #endregion Public Properties

        #region Event Handlers

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // When the window is shown with ShowDialog, setting DialogResult closes it and
            // ShowDialog returns this value.
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion
    }
}
