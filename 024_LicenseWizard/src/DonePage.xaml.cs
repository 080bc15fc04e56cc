/*
 * Final wizard page, with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input.StylusPlugIns;

namespace LicenseWizard
{
    public partial class DonePage : BasePage
    {

        public DonePage()
        {
            InitializeComponent();
        }

    }
}
