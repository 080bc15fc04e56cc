using System.Windows.Input;
using LicenseWizard.Model;
using Valbeza.License;

namespace LicenseWizard
{
    /// <summary>
    /// Asks for what a purchased licence is made for: the product code, the host ID (one of this
    /// machine's network addresses, or one typed in) and whether it is for home use.
    /// </summary>
    public partial class ProvideInfoPage
    {
        public ProvideInfoPage()
        {
            InitializeComponent();
            foreach (var mac in NetworkInterfaces.GetMACs())
            {
                HOST_ID.Items.Add(mac);
            }
        }

        /// <summary>
        /// Selects the given host ID, adding it when it is not one of this machine's; without one,
        /// the first address is selected.
        /// </summary>
        public void SetPreferredHostId(string hostId)
        {
            if (string.IsNullOrEmpty(hostId))
            {
                HOST_ID.SelectedIndex = HOST_ID.Items.Count > 0 ? 0 : -1;
                return;
            }
            if (!HOST_ID.Items.Contains(hostId))
            {
                HOST_ID.Items.Add(hostId);
            }
            HOST_ID.SelectedItem = hostId;
        }

        public void SetProductCode(string productCode)
        {
            PRODUCT_CODE.Text = productCode ?? string.Empty;
        }

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            UserData.ProductCode = new ProductCode(PRODUCT_CODE.Text);
            UserData.HostId = HOST_ID.Text.Trim();
            UserData.IsHomeUse = HOME_USE.IsChecked == true;
            base.NextPageExecuted(target, e);
        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            base.NextPageCanExecute(sender, e);
            e.CanExecute &= PRODUCT_CODE.Text.Trim().Length > 0 && HOST_ID.Text.Trim().Length > 0;
        }
    }
}
