/*
 * Read-only switches for how units appear in results.
 */
namespace Valbeza.PersistentDataObjects
{
  public interface IMathcad14UnitFormat
  {
    bool IsFormatUnits { get; }
    bool IsSimplifyUnits { get; }
    bool IsFractionalUnitExponent { get; }
  }
}
