using System;
using System.ComponentModel;

namespace Valbeza.License
{
    /// <summary>The licence state as the program sees it, and the ways to change its source.</summary>
    public interface ILicenseManager : INotifyPropertyChanged
    {
        bool HasValidLicense { get; }
        LicenseType LicenseType { get; }
        int? DaysLeft { get; }
        DateTime? ExpirationDate { get; }
        LicenseSourceInfo LicenseSourceInfo { get; }
        LicenseBorrowStatus LicenseBorrowStatus { get; }
        event Action LicenseStatusChanged;
        event EventHandler LicenseTypeChanged;
        void BorrowLicense(DateTime until);
        void ReturnLicense();
        void LaunchLicenseWizard();
    }

    /// <summary>Where the licence is taken from: a server, a file or a list of sources; none while all are empty.</summary>
    public class LicenseSourceInfo
    {
        public string Host { get; set; }
        public uint Port { get; set; }
        public string FilePath { get; set; }
        public string SourceList { get; set; }

        public bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(Host) || !string.IsNullOrEmpty(FilePath) || !string.IsNullOrEmpty(SourceList); }
        }

        /// <summary>The kind of source that is set, as the licence options page offers them; TrialUse while none is.</summary>
        public LicenseUriType Type
        {
            get
            {
                return !string.IsNullOrEmpty(Host) ? LicenseUriType.Enterprise
                    : !string.IsNullOrEmpty(FilePath) ? LicenseUriType.File
                    : !string.IsNullOrEmpty(SourceList) ? LicenseUriType.SourceList
                    : LicenseUriType.TrialUse;
            }
        }
    }

    /// <summary>
    /// What the licence client answers for a source: a granted licence or none. The licence
    /// client is handed to LicenseManager.CreateInstance.
    /// </summary>
    public interface ILicenseImpl
    {
        /// <summary>Checks a licence out of the source; null when none is granted.</summary>
        LicenseGrant CheckOut(LicenseSourceInfo source);

        /// <summary>Gives a checked-out licence back.</summary>
        void CheckIn(LicenseGrant grant);

        /// <summary>Borrows the checked-out licence until the date; false when refused.</summary>
        bool Borrow(LicenseGrant grant, DateTime until);
    }

    /// <summary>A licence granted by the licence client.</summary>
    public class LicenseGrant
    {
        public LicenseType Type { get; set; }
        public DateTime? Expires { get; set; }
    }

    /// <summary>Texts the licence messages are built from, by key.</summary>
    public interface ILicenseMessageDictionary
    {
        string GetMessage(string key);
    }
}
