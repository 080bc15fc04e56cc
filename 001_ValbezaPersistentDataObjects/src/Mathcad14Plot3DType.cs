/*
 * The six 3D plot kinds, which IMathcad14Plot3DModel.PlotType returns.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum  Mathcad14Plot3DType
  {
    Surface,
    Contour,
    DataPoints,
    VectorField,
    Bar,
    Patch
  }
}
