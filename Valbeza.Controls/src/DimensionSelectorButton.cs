using System.Windows.Controls;

namespace Valbeza.Controls
{
    /// <summary>The ribbon button that inserts a matrix or table of a chosen size.</summary>
    public class DimensionSelectorButton : Button
    {
    }
}
