/*
 * Bar arrangements for 3D bar plots, with Matrix as default 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14Plot3DBarPlotLayout
  {
    Matrix,
    Stacked,
    SideBySide
  }
}
