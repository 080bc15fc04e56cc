/*
 * Trace marker shapes; the F-prefixed members follow the plain shapes.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14TraceSymbols
  {
    None,
    Cross,
    Plus,
    Square,
    Diamond,
    Circle,
    Triangle,
    FSquare,
    FDiamond,
    FCircle,
    FTriangle
  }
}
