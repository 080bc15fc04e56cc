/*
 * Marker shapes for points in 3D plots, with Dots as default.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DPointSymbols
  {
    Dots,
    Xs,
    Pluses,
    Boxes,
    Diamonds
  }
}
