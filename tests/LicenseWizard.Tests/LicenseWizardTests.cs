/*
 * Each test drives one non-visual piece of the licensing wizard. Parser fills
 * LicenseWizardCommandLineArguments from slash options. A LicenseServiceClient talks over HTTP to
 * an in-process LicenseServer on a free local port. ProductSpy checks licences on a machine with
 * nothing installed, and the account page XAML is read as plain XML.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;
using LicenseService;
using LicenseWizard;
using LicenseWizard.Model;
using LicenseWizard.Valbeza.License;
using Valbeza.ThirdParty;
using Xunit;

// The wizard's pages and the helper hold WPF types, which Mono lacks: these tests go through the
// command-line arguments, the service client with the messages the helper sends, ProductSpy, and
// the account page's lists as its markup holds them.
public class LicenseWizardTests
{
	[Fact]
	public void CommandLineSetsCultureAndPageSequence()
	{
		var arguments = new LicenseWizardCommandLineArguments();
		// Options take the form /name:value, and /n+ turns a switch on; the error callback fails
		// the test if parsing reports anything.
		Assert.True(Parser.ParseArgumentsWithUsage(new[] { "/c:de-DE", "/l:trial", "/p:ab-12", "/n+" }, arguments, error => Assert.Fail(error)));
		Assert.Equal("de-DE", arguments.Culture);
		Assert.Equal("trial", arguments.DefaultLicenseType);
		Assert.Equal("ab-12", arguments.ProductCode);
		Assert.True(arguments.IncludeNoLicenseOption);
		Assert.True(arguments.IncludeTrialLicenseOption);
		// HostId stays null because no option sets it.
		Assert.Null(arguments.HostId);
	}

	[Fact]
	public void LicenseServiceRefusesAndWhenStoppedIsNotAvailable()
	{
		// Port 0 lets the system pick a free port; the listener is stopped at once so that
		// LicenseServer can take that port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var address = new EndpointAddress("http://localhost:" + port + "/LicenseService");
		// As LicenseServiceHelper.Authenticate builds it for a trial.
		var request = new Authentication { AuthenticationRequestMsg = new authenticationRequestMsgV2
			{ requestsrc = "TRIAL-MATHCAD", version = "2", username = "user@example.org", currententitlementtype = "PRODUCTCODE", licensetype = "L" } };
		// While the server runs, this trial request comes back with status E and a refusal text.
		using (new LicenseServer(port))
		{
			var response = new LicenseServiceClient(new BasicHttpBinding(), address).Authentication(request).AuthenticationResponseMsg;
			Assert.Equal("E", response.status);
			Assert.Contains("refused Authentication for PRODUCTCODE", response.msgtext);
		}
		// Once the server is disposed, nothing listens on the port, so the call fails with a
		// CommunicationException subtype.
		Assert.ThrowsAny<CommunicationException>(() => new LicenseServiceClient(new BasicHttpBinding(), address).Authentication(request));
	}

	[Fact]
	public void CleanMachineHasNoLicence()
	{
		Assert.Empty(ProductSpy.InstalledProducts);
		// CheckLicense is private and static, so it is invoked through reflection with each
		// product name.
		var checkLicense = typeof(ProductSpy).GetMethod("CheckLicense", BindingFlags.NonPublic | BindingFlags.Static);
		Assert.False((bool)checkLicense.Invoke(null, new object[] { ProductName.MathcadPrime }));
		Assert.False((bool)checkLicense.Invoke(null, new object[] { ProductName.MathcadClassic }));
	}

	[Fact]
	public void AccountPageListsEveryCountryWithStatesAndTheirStates()
	{
		var page = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreateVALBEZAAccountPage.xaml"));
		// Finds the single element whose XAML x:Name equals the list name and returns its
		// children's Code attributes in lower case; Single throws if no element or more than one
		// element has that name.
		Func<string, string[]> codes = list => page.Descendants().Single(e => (string)e.Attribute(XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Name") == list)
			.Elements().Select(e => ((string)e.Attribute("Code")).ToLower()).ToArray();
		// The countries SetProvinceStateSelection switches on, each with its own list.
		Assert.Subset(codes("COUNTRY").ToHashSet(), new[] { "us", "ca", "jp" }.ToHashSet());
		// The list names must match the markup's x:Name values exactly as spelled there, and each
		// list must hold exactly the count given.
		Assert.Equal(51, codes("USSTATES").Length);
		Assert.Equal(13, codes("CAPROVINCESS").Length);
		Assert.Equal(47, codes("JPPERFECTURES").Length);
	}
}
