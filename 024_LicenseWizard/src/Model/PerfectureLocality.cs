/*
 * Displays the locality by its Name wherever ToString is used.
 */
namespace LicenseWizard.Model
{
  class PerfectureLocality : Locality
  {
    public override string ToString()
    {
      return Name;
    }
  }
}
