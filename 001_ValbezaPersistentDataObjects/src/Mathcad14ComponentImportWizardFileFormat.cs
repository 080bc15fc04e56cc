/*
 * Source formats offered by the data import wizard, Delimited as default 0.
 */
namespace Valbeza.PersistentDataObjects
{
  public enum Mathcad14ComponentImportWizardFileFormat
  {
    Delimited,
    FixedWidth,
    Excel,
    Matlab,
    Binary,
    MathcadPrn,
    Lotus,
    Base
  }
}
