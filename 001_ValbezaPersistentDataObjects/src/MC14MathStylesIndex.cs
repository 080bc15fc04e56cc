/*
 * Int-backed indices from Variables at 0 through MathTextFont at 9.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum MC14MathStylesIndex : int
  {
    Variables, 
    Constants,
    User1, 
    User2, 
    User3,
    User4,
    User5,
    User6,
    User7,
    MathTextFont
  }
}
