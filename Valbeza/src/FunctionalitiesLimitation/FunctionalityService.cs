using System;
using Valbeza.License;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>Tells whether and how a functionality may be used under the current licence.</summary>
    public interface IFunctionalityService
    {
        bool IsFunctionalityEnabled(EnumFunctionalityKey key);
        EnumFunctionalityBehaviorKey GetFunctionalityBehaviorKey(EnumFunctionalityKey key);
    }

    /// <summary>
    /// The licence rule for functionalities: one that is not limited is enabled; a limited one is
    /// enabled with a full licence, in trial with a trial licence, and locked (Freemium) without a
    /// licence.
    /// </summary>
    public class FunctionalityService : IFunctionalityService
    {
        private readonly Func<LicenseType> _licenseType;

        public FunctionalityService(Func<LicenseType> licenseType)
        {
            _licenseType = licenseType;
        }

        /// <summary>The service over the program's licence manager (no licence while it has none).</summary>
        public static FunctionalityService Instance { get; } = new FunctionalityService(
            () => LicenseManager.Instance != null ? LicenseManager.Instance.LicenseType : LicenseType.None);

        public bool IsFunctionalityEnabled(EnumFunctionalityKey key)
        {
            var behavior = GetFunctionalityBehaviorKey(key);
            return behavior == EnumFunctionalityBehaviorKey.Enabled || behavior == EnumFunctionalityBehaviorKey.Trial;
        }

        public EnumFunctionalityBehaviorKey GetFunctionalityBehaviorKey(EnumFunctionalityKey key)
        {
            if (!FunctionalitiesLimitationDictionary.IsLimited(key))
            {
                return EnumFunctionalityBehaviorKey.Enabled;
            }
            switch (_licenseType())
            {
                case LicenseType.None:
                    return EnumFunctionalityBehaviorKey.Freemium;
                case LicenseType.Trial:
                    return EnumFunctionalityBehaviorKey.Trial;
                default:
                    return EnumFunctionalityBehaviorKey.Enabled;
            }
        }
    }

    /// <summary>
    /// The functionality service as the user interface uses it: it tells the elements when the
    /// licence type changed, so that they lock or unlock.
    /// </summary>
    public class FunctionalityServiceWrapper
    {
        private readonly IFunctionalityService _service;
        private bool _hooked;

        public FunctionalityServiceWrapper(IFunctionalityService service)
        {
            _service = service;
        }

        public static FunctionalityServiceWrapper Instance { get; } = new FunctionalityServiceWrapper(FunctionalityService.Instance);

        private EventHandler _licenseTypeChanged;

        /// <summary>Raised when the licence manager's licence type changed.</summary>
        public event EventHandler FunctionalityServiceLicenseTypeChanged
        {
            add
            {
                if (!_hooked && LicenseManager.Instance != null)
                {
                    LicenseManager.Instance.LicenseTypeChanged += (sender, args) => OnLicenseTypeChanged();
                    _hooked = true;
                }
                _licenseTypeChanged += value;
            }
            remove { _licenseTypeChanged -= value; }
        }

        public EnumFunctionalityBehaviorKey GetFunctionalityBehaviorKey(EnumFunctionalityKey key)
        {
            return _service.GetFunctionalityBehaviorKey(key);
        }

        public bool IsFunctionalityEnabled(EnumFunctionalityKey key)
        {
            return _service.IsFunctionalityEnabled(key);
        }

        private void OnLicenseTypeChanged()
        {
            var handler = _licenseTypeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
