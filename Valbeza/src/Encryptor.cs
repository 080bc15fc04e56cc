/*
 * Implements IEncryptor and holds the licence manager given at construction.
 */
using Valbeza.License;

namespace Valbeza
{
    public class Encryptor : IEncryptor
    {
        private readonly ILicenseManager _licenseManager;

        public Encryptor(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }
    }
}
