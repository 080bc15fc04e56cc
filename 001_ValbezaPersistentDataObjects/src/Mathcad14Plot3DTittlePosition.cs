/*
 * Where a 3D plot title sits: above, below or hidden.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DTittlePosition 
  {
    Above,
    Below,
    Hide
  }
}
