namespace Valbeza.PersistentDataObjects
{
  /// <summary>
  /// Custom is -1, so Nan is 0 and the default for an unset field.
  /// </summary>
  public enum Mathcad14ComponentMissingValue
  {
    Custom = -1,
    Nan, 
    Zero, 
    MinusOne, 
    Empty
  }
}
