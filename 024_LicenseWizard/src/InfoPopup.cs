using System.Windows.Controls.Primitives;

namespace LicenseWizard
{
    /// <summary>
    /// The explanation of a choice, shown at the mouse and closed by the next click elsewhere.
    /// </summary>
    public class InfoPopup : Popup
    {
        public InfoPopup()
        {
            StaysOpen = false;
            Placement = PlacementMode.Mouse;
        }
    }
}
