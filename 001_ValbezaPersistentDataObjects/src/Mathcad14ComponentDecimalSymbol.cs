/*
 * Decimal mark for numeric text: dot as the default 0, or comma.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentDecimalSymbol
  {
    Dot,
    Comma,
  }
}
