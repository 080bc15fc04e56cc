/*
 * Three axis styles for 2D plots: none, boxed or crossed.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14AxesStyles
  {
    NoAxes,
    BoxedAxes,
    CrossedAxes
  }
}
