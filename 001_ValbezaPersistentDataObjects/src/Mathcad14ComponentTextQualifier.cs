/*
 * Quote character around text fields: none, double quote or single quote.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentTextQualifier
  {
    None,
    DQuote,
    Quote
  }
}
