/*
 * 2D line styles, where LineNone at 0 draws no line.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14LineStyles
  {
    LineNone,
    LineSolid,
    LineDotted,
    LineDashed,
    LineDashDot
  }
}
