/*
 * Title placement for 2D plots, where NoTitle at 0 hides it.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ShowTitle
  {
    NoTitle,
    ShowTitleAbove,
    ShowTitleBelow
  }
}
