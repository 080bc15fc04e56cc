/*
 * 3D axes placement, with Perimeter as the default value 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DGeneralAxesStyle
  {
    Perimeter,
    Corner,
    None
  }
}
