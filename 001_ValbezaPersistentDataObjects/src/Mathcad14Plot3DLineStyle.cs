/*
 * Line dash patterns for 3D plots, with Solid as default 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DLineStyle
  {
    Solid,
    Dash,
    Dot,
    DashDot
  }
}
