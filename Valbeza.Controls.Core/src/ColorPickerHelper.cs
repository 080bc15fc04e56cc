using System.Collections;
using System.Linq;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>Matching of brushes against the colour pickers' palettes.</summary>
    public static class ColorPickerHelper
    {
        /// <summary>True when both are solid brushes of the same colour (alpha included), or the same brush.</summary>
        public static bool AreBrushesSame(Brush first, Brush second)
        {
            if (ReferenceEquals(first, second))
                return true;
            var a = first as SolidColorBrush;
            var b = second as SolidColorBrush;
            return a != null && b != null && a.Color == b.Color;
        }

        /// <summary>The palette's solid brush nearest the colour (by distance in ARGB); null for an empty palette or no colour.</summary>
        public static SolidColorBrush FindClosestMatchingColorInPalette(SolidColorBrush brush, IEnumerable palette)
        {
            if (brush == null)
                return null;
            var c = brush.Color;
            return palette.OfType<SolidColorBrush>()
                .OrderBy(p => Sq(p.Color.A - c.A) + Sq(p.Color.R - c.R) + Sq(p.Color.G - c.G) + Sq(p.Color.B - c.B))
                .FirstOrDefault();
        }

        private static int Sq(int d)
        {
            return d * d;
        }
    }
}
