using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    /// <summary>An item of the program's context menus; the licence limits wrap its command like a ribbon button's.</summary>
    public class PrimeContextMenuItem : MenuItem
    {
    }
}
