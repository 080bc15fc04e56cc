// Stand-in for the licence service and the account service, servers that cannot be had, which the
// licence wizard (024_LicenseWizard) calls over SOAP 1.1 at the addresses in its settings
// (http://localhost:8731/LicenseService and /AccountService). It answers every call the wizard
// makes and always refuses: Authentication, LicenseRequest and LicenseFileRequest get status "E"
// with a message naming the request, isPassword and createAccount get false, getAccountData gets no
// person; TransactionComplete and CustomerLicensingReport are one-way and get no answer. It makes no
// licence and no key.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace LicenseService
{
	public sealed class LicenseServer : IDisposable
	{
		static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		static readonly XNamespace License = "https://apps.licensing.example/appserver/LicenseService";

		readonly HttpListener m_listener = new HttpListener();
		readonly ManualResetEvent m_stopped = new ManualResetEvent(false);

		public int Port { get; private set; }

		public LicenseServer(int port)
		{
			Port = port;
			m_listener.Prefixes.Add("http://localhost:" + port + "/");
			m_listener.Start();
			m_listener.BeginGetContext(OnRequest, null);
		}

		public bool WaitForExit(int milliseconds)
		{
			return m_stopped.WaitOne(milliseconds);
		}

		public void Dispose()
		{
			m_listener.Close();
			m_stopped.Set();
		}

		void OnRequest(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				context = m_listener.EndGetContext(result);
			}
			catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
			{
				return;
			}
			m_listener.BeginGetContext(OnRequest, null);
			Answer(context);
		}

		void Answer(HttpListenerContext context)
		{
			XElement call = null;
			try
			{
				call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
			}
			catch (Exception e) when (e is System.Xml.XmlException || e is NullReferenceException || e is InvalidOperationException)
			{
			}
			string operation = call == null ? null : call.Name.LocalName;
			Console.WriteLine("call " + operation);
			XElement answer;
			switch (operation)
			{
				case "Authentication":
				case "LicenseRequest":
				case "LicenseFileRequest":
					answer = Refusal(call);
					break;
				case "isPassword":
				case "createAccount":
					answer = new XElement(call.Name.Namespace + (operation + "Response"), new XElement("return", "false"));
					break;
				case "getAccountData":
					answer = new XElement(call.Name.Namespace + "getAccountDataResponse");
					break;
				case "TransactionComplete":
				case "CustomerLicensingReport":
					answer = null;
					break;
				default:
					answer = new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"),
						new XElement("faultstring", "no operation " + operation));
					context.Response.StatusCode = 500;
					break;
			}
			context.Response.KeepAlive = false;
			if (answer == null)
			{
				context.Response.StatusCode = 202;
				context.Response.Close();
				return;
			}
			context.Response.ContentType = "text/xml; charset=utf-8";
			using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
				writer.Write(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
					new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
		}

		// The answer to Authentication, LicenseRequest or LicenseFileRequest: status "E" with a message
		// naming what was asked for, in the namespaces of the call (runtimes qualify the parts apart).
		static XElement Refusal(XElement call)
		{
			string operation = call.Name.LocalName;
			XElement message = call.Elements().FirstOrDefault();
			Func<string, string> field = name => message == null ? null : (string)message.Element(message.Name.Namespace + name);
			string asked = field("currententitlementtype") != null
				? field("currententitlementtype") + " " + field("currententitlementvalue")
				: "request " + field("requestid");
			XNamespace ns = message == null ? License : message.Name.Namespace;
			return new XElement(call.Name.Namespace + (operation + "Response"),
				new XElement(ns + (operation + "ResponseMsg"),
					new XElement(ns + "status", "E"),
					new XElement(ns + "msgcode", "refused"),
					new XElement(ns + "msgtext", "The licence service refused " + operation + " for " + asked
						+ " (" + field("requestsrc") + "): this stand-in grants no licence.")));
		}

		static int Main(string[] args)
		{
			int index = Array.IndexOf(args, "-port");
			int port = 8731;
			if (index >= 0 && (index + 1 >= args.Length || !int.TryParse(args[index + 1], out port)))
			{
				Console.Error.WriteLine("usage: LicenseService [-port <port>]");
				return 1;
			}
			using (LicenseServer server = new LicenseServer(port))
			{
				Console.WriteLine("licence service stand-in on http://localhost:" + port + "/ (refuses every request)");
				server.WaitForExit(Timeout.Infinite);
			}
			return 0;
		}
	}
}
