using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Valbeza.License
{
    /// <summary>
    /// Holds the program's licence: it checks a licence out of the configured source through the
    /// licence client and reports what was granted. Without a grant it reports no licence.
    /// </summary>
    public partial class LicenseManager : ILicenseManager
    {
        private readonly ILicenseImpl _impl;
        private readonly ILicenseMessageDictionary _messages;
        private LicenseGrant _grant;
        private bool _borrowed;

        public static LicenseManager Instance { get; private set; }

        public static void CreateInstance(ILicenseImpl impl, ILicenseMessageDictionary messages)
        {
            Instance = new LicenseManager(impl, messages);
        }

        private LicenseManager(ILicenseImpl impl, ILicenseMessageDictionary messages)
        {
            _impl = impl;
            _messages = messages;
            LicenseSourceInfo = new LicenseSourceInfo();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action LicenseStatusChanged;
        public event EventHandler LicenseTypeChanged;

        public LicenseSourceInfo LicenseSourceInfo { get; private set; }

        public bool HasValidLicense
        {
            get { return _grant != null && _grant.Type != LicenseType.None && (_grant.Expires == null || _grant.Expires > DateTime.Now); }
        }

        public LicenseType LicenseType
        {
            get { return HasValidLicense ? _grant.Type : LicenseType.None; }
        }

        /// <summary>Whole days until the licence expires; null without a licence or expiry.</summary>
        public int? DaysLeft
        {
            get { return HasValidLicense && _grant.Expires != null ? (int?)(_grant.Expires.Value - DateTime.Now).Days : null; }
        }

        /// <summary>When the licence expires; null without a licence or expiry.</summary>
        public DateTime? ExpirationDate
        {
            get { return HasValidLicense ? _grant.Expires : null; }
        }

        public LicenseBorrowStatus LicenseBorrowStatus
        {
            get { return _borrowed && HasValidLicense ? LicenseBorrowStatus.Borrowed : LicenseBorrowStatus.NotBorrowed; }
        }

        /// <summary>Checks a licence out of the configured source, else of the one the licence wizard configured.</summary>
        public void InitLicense()
        {
            if (!LicenseSourceInfo.IsConfigured)
            {
                LicenseSourceInfo = ReadWizardSource(WizardConfigFile);
            }
            SetGrant(LicenseSourceInfo.IsConfigured ? _impl.CheckOut(LicenseSourceInfo) : null);
        }

        /// <summary>Asks for the wizard when the program starts without a licence.</summary>
        public void LaunchLicenseWizardAtStartupIfNeeded()
        {
            if (!HasValidLicense)
            {
                LaunchLicenseWizard();
            }
        }

        /// <summary>Starts the licence wizard (LicenseWizard.exe beside this library); the licence is checked out again when it exits.</summary>
        public void LaunchLicenseWizard()
        {
            var folder = Path.GetDirectoryName(typeof(LicenseManager).Assembly.Location);
            var wizard = new Process { StartInfo = new ProcessStartInfo(Path.Combine(folder, "LicenseWizard.exe")), EnableRaisingEvents = true };
            wizard.Exited += (sender, args) =>
            {
                if (!SetSource(ReadWizardSource(WizardConfigFile)))
                    InitLicense();
            };
            wizard.Start();
        }

        /// <summary>Gives the licence back (a borrowed one stays with this machine).</summary>
        public void ReleaseLicense()
        {
            if (_grant != null && !_borrowed)
            {
                _impl.CheckIn(_grant);
                SetGrant(null);
            }
        }

        public void BorrowLicense(DateTime until)
        {
            if (HasValidLicense && _impl.Borrow(_grant, until))
            {
                _borrowed = true;
                OnPropertyChanged("LicenseBorrowStatus");
            }
        }

        public void ReturnLicense()
        {
            if (_borrowed)
            {
                _borrowed = false;
                _impl.CheckIn(_grant);
                OnPropertyChanged("LicenseBorrowStatus");
                InitLicense();
            }
        }

        /// <summary>Takes the licence from the server at host:port; true when the source changed.</summary>
        public bool SetEnterpriseLicenseServer(string host, uint port)
        {
            return SetSource(new LicenseSourceInfo { Host = host, Port = port });
        }

        /// <summary>Takes the licence from a licence file; true when the source changed.</summary>
        public bool SetLicenseFile(string filePath)
        {
            return SetSource(new LicenseSourceInfo { FilePath = filePath });
        }

        /// <summary>Takes the licence from a list of sources; true when the source changed.</summary>
        public bool SetLicenseSourceList(string sourceList)
        {
            return SetSource(new LicenseSourceInfo { SourceList = sourceList });
        }

        /// <summary>The program's settings that the licence wizard writes, in the all-users configuration folder.</summary>
        private static string WizardConfigFile
        {
            get { return Path.Combine(AllUsersSettingsProvider.ConfigFolderName, "MathcadPrime.exe.config"); }
        }

        /// <summary>
        /// The source that the licence wizard wrote to the program's settings (LicensePathForm and
        /// LicensePath): Server, Hostname or Lservdat "port@host", File a path, Source a source list;
        /// none when the file or the settings are missing.
        /// </summary>
        private static LicenseSourceInfo ReadWizardSource(string configFile)
        {
            var source = new LicenseSourceInfo();
            if (!File.Exists(configFile))
            {
                return source;
            }
            var settings = XDocument.Load(configFile).Descendants("Valbeza.Properties.Settings").Elements("setting")
                .ToDictionary(s => (string)s.Attribute("name"), s => (string)s.Element("value"));
            string form, path;
            settings.TryGetValue("LicensePathForm", out form);
            settings.TryGetValue("LicensePath", out path);
            if (string.IsNullOrEmpty(path))
            {
                return source;
            }
            switch (form)
            {
                case "Server":
                case "Hostname":
                case "Lservdat":
                    var parts = path.Split('@');
                    uint port;
                    if (parts.Length == 2 && uint.TryParse(parts[0], out port))
                    {
                        source.Host = parts[1];
                        source.Port = port;
                    }
                    else
                    {
                        source.Host = path;
                    }
                    break;
                case "File":
                    source.FilePath = path;
                    break;
                case "Source":
                    source.SourceList = path;
                    break;
            }
            return source;
        }

        private bool SetSource(LicenseSourceInfo source)
        {
            var old = LicenseSourceInfo;
            if (old.Host == source.Host && old.Port == source.Port
                && old.FilePath == source.FilePath && old.SourceList == source.SourceList)
            {
                return false;
            }
            ReleaseLicense();
            LicenseSourceInfo = source;
            InitLicense();
            return true;
        }

        private void SetGrant(LicenseGrant grant)
        {
            var oldType = LicenseType;
            _grant = grant;
            OnPropertyChanged("HasValidLicense");
            OnPropertyChanged("DaysLeft");
            var status = LicenseStatusChanged;
            if (status != null)
            {
                status();
            }
            if (oldType != LicenseType)
            {
                OnPropertyChanged("LicenseType");
                var typeChanged = LicenseTypeChanged;
                if (typeChanged != null)
                {
                    typeChanged(this, EventArgs.Empty);
                }
            }
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
