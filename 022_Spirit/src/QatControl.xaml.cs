using System.Windows;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for QatControl.xaml
    /// </summary>
    public partial class QatControl
    {
        #region Constructor

        /// <summary>
        /// The quick-access buttons are all declared in the XAML.
        /// </summary>
        public QatControl()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
