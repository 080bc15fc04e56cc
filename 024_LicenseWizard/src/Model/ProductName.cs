/*
 * Names the installed products the wizard distinguishes, plus None.
 */
namespace LicenseWizard.Model
{
    public enum ProductName
    {
        None,
        MathcadClassic,
        MathcadPrime
    }
}
