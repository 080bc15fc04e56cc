/*
 * Int-backed draw aspects whose values are the distinct powers of two 1, 2, 4 and 8.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14DrawAspect : int
  {
    Content = 1,
    Thumbnail = 2,
    Icon = 4,
    DocPrint = 8
  }
}
