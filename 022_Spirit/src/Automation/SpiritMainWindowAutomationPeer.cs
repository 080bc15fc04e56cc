/*
 * Gives the main window a UI Automation peer that keeps the standard window automation behaviour
 * unchanged.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Spirit.Automation
{
    public class SpiritMainWindowAutomationPeer : WindowAutomationPeer
    {
        public SpiritMainWindowAutomationPeer(SpiritMainWindow owner)
            : base(owner)
        {
        }
    }
}
