/*
 * Legend placement, where NoLegend at 0 hides the legend.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ShowLegend
  {
    NoLegend,
    ShowLegendTopLeft,
    ShowLegendTopRight,
    ShowLegendBottomLeft,
    ShowLegendBottomRight,
    ShowLegendBelow
  }
}
