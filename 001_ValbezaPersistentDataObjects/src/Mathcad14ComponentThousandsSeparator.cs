/*
 * Thousands separator for numeric text: comma as the default 0, dot or space.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentThousandsSeparator
  {
    Comma,
    Dot,
    Space,
  }
}
