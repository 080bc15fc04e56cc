/*
 * Combines number, matrix and unit formatting settings, adding one numeric-only flag.
 */
namespace Valbeza.PersistentDataObjects
{
  public interface IMathcad14ResultFormat : IMathcad14NumberFormat, IMathcad14MatrixFormat, IMathcad14UnitFormat
  {
    bool IsNumericOnly { get; }
  }
}
