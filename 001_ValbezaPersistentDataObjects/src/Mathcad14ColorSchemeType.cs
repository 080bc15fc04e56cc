/*
 * Ten color map choices, with Rainbow as the default value 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ColorSchemeType
  {
    Rainbow,
    GrayScale,
    Blue,
    Fire,
    Gamma,
    Green,
    Neon,
    Red,
    Royal,
    Topographical
  }
}
