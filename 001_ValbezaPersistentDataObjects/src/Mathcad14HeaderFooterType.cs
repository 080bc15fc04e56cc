/*
 * Twelve int-backed slots: header then footer, each left, center and right, repeated for the first
 * page from index 6.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14HeaderFooterType : int
  {
    HeaderLeft,
    HeaderCenter,
    HeaderRight,
    FooterLeft,
    FooterCenter,
    FooterRight,
    FirstHeaderLeft,
    FirstHeaderCenter,
    FirstHeaderRight,
    FirstFooterLeft,
    FirstFooterCenter,
    FirstFooterRight
  }
}
