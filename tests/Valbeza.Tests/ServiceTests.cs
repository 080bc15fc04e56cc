/*
 * Checks settings read through SettingsHelper, the service registry, functionality limits that
 * follow the licence type, and a licence manager whose client grants nothing. The registry, the
 * licence manager and FunctionalityService.Instance are reached through static members, and the
 * last test reads FunctionalityService.Instance after setting up the manager.
 */
using System.Configuration;
using Valbeza;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.License;
using Valbeza.Services;
using Xunit;

public class ServiceTests
{
	// Shaped like 022's Properties.Settings: getters read through SettingsHelper.
	class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// With nothing stored, the default text is returned as the property type; for
		/// UpgradeSettings, "True" becomes a bool.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("DEFAULT")]
		public string CWD { get { return SettingsHelper.GetSettingsProperty<string>(this, "CWD"); } set { this["CWD"] = value; } }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool UpgradeSettings { get { return SettingsHelper.GetSettingsProperty<bool>(this, "UpgradeSettings"); } }
	}

	interface ILogger { }
	class Logger : ILogger { }

	[Fact]
	public void SettingsGiveTheStoredValueElseTheDefault()
	{
		var settings = new Settings();
		// Before any set, the getter returns the default; after CWD is set, it returns the stored
		// value.
		Assert.Equal("DEFAULT", settings.CWD);
		Assert.True(settings.UpgradeSettings);
		settings.CWD = "/tmp";
		Assert.Equal("/tmp", settings.CWD);
	}

	[Fact]
	public void ServicesAreFoundByTheInterfaceTheyWereAddedAs()
	{
		var logger = new Logger();
		// Lookups are keyed by the type argument given to AddService, so asking for the concrete
		// Logger finds nothing.
		AppServiceRegistry.AddService<ILogger>(logger);
		Assert.Same(logger, AppServiceRegistry.GetService<ILogger>());
		Assert.Null(AppServiceRegistry.GetService<Logger>());
	}

	[Fact]
	public void LimitedFunctionalitiesFollowTheLicenceAndTheirParents()
	{
		var type = LicenseType.None;
		// The licence type is read through the delegate on each query, so changing the local
		// variable below changes the answers of the same service.
		var service = new FunctionalityService(() => type);
		// A child of a limited functionality is limited; the others stay enabled.
		Assert.Equal(EnumFunctionalityBehaviorKey.Freemium, service.GetFunctionalityBehaviorKey(EnumFunctionalityKey.ProcessEngineeringDocument_Save_As_RTF));
		// Without a licence, saving as a template is disabled, while updating the recent-files
		// list stays enabled.
		Assert.False(service.IsFunctionalityEnabled(EnumFunctionalityKey.Save_Worksheet_As_Template));
		Assert.True(service.IsFunctionalityEnabled(EnumFunctionalityKey.UpdateMruItemList));
		type = LicenseType.Trial;
		// A trial licence gives Trial behaviour, and the function stays enabled.
		Assert.Equal(EnumFunctionalityBehaviorKey.Trial, service.GetFunctionalityBehaviorKey(EnumFunctionalityKey.Save_As_Rtf));
		Assert.True(service.IsFunctionalityEnabled(EnumFunctionalityKey.Save_As_Rtf));
		type = LicenseType.Commercial;
		Assert.Equal(EnumFunctionalityBehaviorKey.Enabled, service.GetFunctionalityBehaviorKey(EnumFunctionalityKey.Open_Document_As_Template));
	}

	[Fact]
	public void WithoutAGrantThereIsNoLicence()
	{
		// Joined as the main window does: the licence client refuses every checkout.
		LicenseManager.CreateInstance(new ValbezaLicensePlpf.LicenseImpl(), new ValbezaLicensePlpf.LicenseMessageDictionary());
		// InitLicense runs before the server is set.
		LicenseManager.Instance.InitLicense();
		// Setting the server succeeds and switches the source to Enterprise, even though no
		// licence is granted.
		Assert.True(LicenseManager.Instance.SetEnterpriseLicenseServer("localhost", 27000));
		Assert.Equal(LicenseUriType.Enterprise, LicenseManager.Instance.LicenseSourceInfo.Type);
		Assert.False(LicenseManager.Instance.HasValidLicense);
		Assert.Equal(LicenseType.None, LicenseManager.Instance.LicenseType);
		// With no licence, DaysLeft is null rather than zero.
		Assert.Null(LicenseManager.Instance.DaysLeft);
		// The shared FunctionalityService follows the manager's None type and limits Save_As_Rtf.
		Assert.Equal(EnumFunctionalityBehaviorKey.Freemium, FunctionalityService.Instance.GetFunctionalityBehaviorKey(EnumFunctionalityKey.Save_As_Rtf));
	}
}
