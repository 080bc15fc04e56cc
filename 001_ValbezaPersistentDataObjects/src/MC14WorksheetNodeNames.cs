/*
 * Internal constant naming a worksheet XML attribute, visible only within this assembly.
 */
namespace Valbeza.PersistentDataObjects
{
  internal static class MC14WorksheetNodeNames
  {
    public const string AttTextUsePageWidth = "use-page-width";
  }
}
