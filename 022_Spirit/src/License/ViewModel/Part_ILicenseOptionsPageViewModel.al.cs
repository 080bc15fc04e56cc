/*
 * License options page contract: a modified flag and a way to launch the wizard.
 */
namespace Spirit.License.ViewModel
{
    public interface ILicenseOptionsPageViewModel
    {
        bool IsLicenseDataModified { get; set; }

        void LaunchLicenseWizard();
    }
}
