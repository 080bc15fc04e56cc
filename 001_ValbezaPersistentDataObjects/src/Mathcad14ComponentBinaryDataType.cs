/*
 * Element types for binary data reads, from Byte through Uint32.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum  Mathcad14ComponentBinaryDataType
  {
    Byte,
    Double,
    Float,
    Int16,
    Int32,
    Uint16,
    Uint32,
  }
}
