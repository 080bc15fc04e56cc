/*
 * The three axis-pair planes used as 3D plot back planes.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DBackPlaneType
  {
    Xy,
    Yz,
    Xz
  }
}
