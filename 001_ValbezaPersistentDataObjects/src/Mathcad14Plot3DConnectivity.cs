/*
 * Orders for joining 3D data points: by row or by increasing axis.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DConnectivity
  {
    RowOrder,
    IncreasingX,
    IncreasingY,
    IncreasingZ
  }
}
