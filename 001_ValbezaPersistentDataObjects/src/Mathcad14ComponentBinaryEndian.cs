/*
 * Byte order for binary reads, with Little as the default 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentBinaryEndian
  {
    Little,
    Big,
  }
}
