/*
 * What a data read does on a blank entry: skip, read or stop.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentBlank
  {
    Skip,
    Read,
    StopReading
  }
}
