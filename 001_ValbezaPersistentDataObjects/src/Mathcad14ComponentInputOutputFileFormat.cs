/*
 * File formats for component input and output; None through Lotus take 0 to 4, the rest have
 * explicit values, and they are not listed in numeric order.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentInputOutputFileFormat
  {
    None,
    Text,
    Matlab,
    Excel,
    Lotus,

    Base = 6,
    FormattedText = 20,
    CommaSeparated = 21,
    TabDelimitedText = 19
  }
}
