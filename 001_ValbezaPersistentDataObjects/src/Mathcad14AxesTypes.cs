/*
 * Axis kinds: Cartesian X, Y and second Y, polar angular and radial, and Z.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14AxesTypes
  {
    X,
    Y,
    Y2,
    Angular,
    Radial,
    Z
  }
}
