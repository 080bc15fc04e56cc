// Stand-in for the licence client library (ValbezaLicensePlpf) that the main program hands to
// LicenseManager.CreateInstance. The licence server it talks to can't be had: like the licence
// service stand-in (stubs/LicenseService), every checkout is refused, so no licence is ever granted.
using System;
using Valbeza.License;

namespace ValbezaLicensePlpf
{
    public class LicenseImpl : ILicenseImpl
    {
        /// <summary>The key (in LicenseMessageDictionary) of the last refusal; null before any request.</summary>
        public string LastRefusal { get; private set; }

        public LicenseGrant CheckOut(LicenseSourceInfo source)
        {
            LastRefusal = source.Type == LicenseUriType.File ? LicenseMessageDictionary.LicenseFileRefused
                : LicenseMessageDictionary.LicenseServerRefused;
            return null;
        }

        public void CheckIn(LicenseGrant grant)
        {
            throw new InvalidOperationException("The licence client granted no licence to give back.");
        }

        public bool Borrow(LicenseGrant grant, DateTime until)
        {
            LastRefusal = LicenseMessageDictionary.LicenseServerRefused;
            return false;
        }
    }
}
