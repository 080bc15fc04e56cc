/*
 * Number display notations, where General is the default value 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14NumberFormatNotation
  {
    General,
    Decimal,
    Scientific,
    Engineering,
    Fraction
  }
}
