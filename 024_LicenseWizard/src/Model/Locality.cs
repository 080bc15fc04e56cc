namespace LicenseWizard.Model
{
  /// <summary>
  /// A country, state, province or prefecture: the code the account service takes and the name
  /// shown.
  /// </summary>
  public class Locality
  {
    public string Code { get; set; }
    public string Name { get; set; }
  }
}
