/*
 * Field separator for delimited text, with Auto as the default 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentDelimiter
  {
    Auto,
    Tab,
    Space,
    Comma,
    Custom
  }
}
