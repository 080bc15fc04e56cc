/*
 * Drives a local help server by posting XML-RPC method calls over HTTP to a localhost port, and
 * shows help topics from a server path in an Internet Explorer window. The port is picked once, on
 * first use of xmlPortNum, by scanning for a free loopback port, and is then shared by every
 * request. BuildSoapRequest builds each envelope and SendRequestToDmp sends it. The automated
 * browser is cached in RemoteBrowser and recreated after it is reset to null.
 */
using System;
using System.Xml.Linq;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using DMPHelpServerUtility.Properties;
using SHDocVw;
using Valbeza.Controls.Core;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.IO.Pipes;

namespace DMPHelpServerUtility
{
	public static partial class HelpDMPUtility
	{
		public const string LocalHost = @"local";
		public const string RemoteHost = @"remote";

		const string Slash = "/";
		static InternetExplorer RemoteBrowser = null;

		#region Public Interface

		/// <summary>
		/// Null until the first read of xmlPortNum; afterwards it holds the scanned port for the
		/// life of the process.
		/// </summary>
		static private int? _xmlPortNum = null;
		public static int xmlPortNum
		{
			get
			{
				if (! _xmlPortNum.HasValue)
				{
					_xmlPortNum = GetRandomXmlDMPPort();
				}

				return _xmlPortNum.Value;
			}
		}

		/// <summary>
		/// Binding a listener on loopback and releasing it at once tests whether the port is free;
		/// a SocketException from Start means it is taken.
		/// </summary>
		public static bool IsPortFree(int port)
		{
			bool free = true;

			try
			{
				IPAddress ip = IPAddress.Parse("127.0.0.1");
				var listener = new TcpListener(ip, port);

				listener.Start();
				listener.Stop();
				free = true;
			}
			catch (SocketException)
			{
				free = false;
			}

			return free;
		}

		static private bool isPortAllocated
		{
			get
			{
				bool portNum = xmlPortNum > 0;
				return true;
			}
		}

    public static string ActiveToolTipUid { get; set; } // to be used when F1 is pressed directly from the Tooltip to get the help topic

		public static bool isDMPRunning(int port)
		{
			XDocument requestXDocument = BuildSoapRequest("DMPHelpRpc.isRunning");
			string result = "";

			try
			{
				if (isPortAllocated)
				{
					WebResponse response = SendRequestToDmp(xmlPortNum, requestXDocument);
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						result = reader.ReadToEnd();
					}
				}
			}
			catch (Exception ex)
			{
				// Failed to check whether DMPHelp is running or not
			}

			string booleanResult = string.Empty;
			// When the request failed, result is still empty, so Parse throws and the method
			// returns false.
			try
			{
				XDocument resultXDoc = XDocument.Parse(result);
				// If the reply has more than one boolean element, the last one wins.
				foreach (XElement xElement in resultXDoc.Descendants("boolean"))
				{
					booleanResult = xElement.Value;
				}
			}
			catch (Exception)
			{}

			return (booleanResult == @"1");
		}

		public static void KillDMPServer(int port)
		{
			XDocument requestXDocument = BuildSoapRequest(@"DMPHelpRpc.destroy");

			try
			{
				// The response is not read; a WebException from the send is ignored.
				WebResponse response = SendRequestToDmp(xmlPortNum, requestXDocument);
			}
			catch (WebException)
			{
				// Failed to kill DMPHelp
				// Not a big deal if we can't kill it, may be it killed itself and exited, so ignore it
			}
		}

		public static void ShowTopicLocal(string topicId)
		{
			// The topic id is sent as the single string parameter of the call.
			XDocument requestXDocument = BuildSoapRequest(@"DMPHelpRpc.display",
				new XElement[]{new XElement("param",
						new XElement("value",
              new XElement("string", @topicId)))});

			try
			{
				WebResponse response = SendRequestToDmp(xmlPortNum, requestXDocument);
				// Closing the response releases the connection, since its body is not needed.
				response.Close();
			}
			catch (WebException)
			{
				// XMLRPC Failed to show topic
				Valbeza.DebugTools.DevAssert(false, null);
			}
		}
		#endregion
		#region Private
		private static WebResponse SendRequestToDmp(int port, XDocument requestDocument)
		{
			WebResponse response = null;
			WebRequest request = WebRequest.Create(@"http://localhost:" + port + Slash);

			((HttpWebRequest)request).UserAgent = @"Frontier/5.1.2 (WinNT)";
			request.Method = @"POST";
			request.ContentType = @"text/xml";
			try
			{

				// Disposing the writer closes the request stream, so the body is complete before
				// GetResponse is called.
				using (var xmlTextWriter = new XmlTextWriter(request.GetRequestStream(), Encoding.UTF8))
				{
					requestDocument.WriteTo(xmlTextWriter);
				}

				response = request.GetResponse();
			}
			catch (WebException ex)
			{
				// Only the message is carried over, so callers catching WebException do not get
				// the original response or status.
				throw new WebException(ex.Message);
			}

			return response;
		}

		public static int GetDMPnotXMLHelpPortNumber(int xmlPort)
		{

			XDocument requestXDocument = new XDocument(new XDeclaration("1.0", "utf-8", "no"),
				new XElement("methodCall",
					new XElement("methodName", @"DMPHelpRpc.getPort"),
					new XElement("params")));

			WebResponse response = SendRequestToDmp(xmlPortNum, requestXDocument);

			string result = "";
			try
			{
				if (isPortAllocated)
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						result = reader.ReadToEnd();
					}
				}
			}
			catch (Exception ex)
			{
				throw new System.NotImplementedException(ex.Message);
			}

			// The value of the last i4 element is taken; with none, ret stays empty and
			// Convert.ToInt32 throws a FormatException.
			string ret = "";
			try
			{
				XDocument xdoc = XDocument.Parse(result);
				var resultValues = from El in xdoc.Descendants("i4") select new { Result = El.Value };
				foreach (var resultValue in resultValues)
				{
					ret = resultValue.Result;
				}
			}
			catch (Exception ex)
			{
				throw new System.NotImplementedException(ex.Message);
			}


			return Convert.ToInt32(ret);
		}

		/// <summary>
		/// Scans 9000 to 9999 and returns the first free port; if none is free the loop ends and
		/// 10000 is returned.
		/// </summary>
		private static int GetRandomXmlDMPPort()
		{
			int port = 9000;

			while (port < 10000)
			{
				if (IsPortFree(port))
				{
					break; // found a free one
				}
	
				port++;
			}

			return port;
		}

		/// <summary>
		/// With no parameters the params element is left empty, as in the isRunning and destroy
		/// calls.
		/// </summary>
		private static XDocument BuildSoapRequest(string method, params XElement[] parameters)
		{
			XDocument requestXDocument = new XDocument(new XDeclaration("1.0", "utf-8", "no"),
				new XElement("methodCall",
					new XElement("methodName", method),
					new XElement("params", parameters)));

			return requestXDocument;
		}

		#endregion
		#region Remote Browser
		public const string HelpHomePage = @"overview-1";

		static readonly string[] specialIdentifiers = new string[]
		  {
		    "sec",
		    "min",
		    "R",
		  };

		public static string BuildHelpUidKeyForMathNode( IEquationControl equationControl )
		  {
		    if ( equationControl == null )
		      return null;

		    string helpID = equationControl.GetHelpContext();
		    // NextMatch finds the second dot; for "x.y.sec" its index is 3, so the part after it
		    // is "sec".
		    Match match = Regex.Match( helpID, @"\." ).NextMatch();
		    string identifierWithUnitsSpecified = helpID.Substring( match.Index + 1 );
		    // Only the identifiers in specialIdentifiers get a unit inserted; any other help id is
		    // returned unchanged.
		    if ( specialIdentifiers.Contains( identifierWithUnitsSpecified ) )
		    {
		      // try to figure out id based on the user's entry
		      string implicitUnit = new IdLabelToStringConverter().Convert( IdLabels.Symbolic, typeof ( string ), null, null ).ToString().ToLower();
		      bool isExplicitUnit = implicitUnit == equationControl.CurrentNodeLabel.ToLower();
		      if ( isExplicitUnit )
		      {
		        // The title-cased label and a dot are inserted right after the second dot;
		        // "x.y.sec" with label "abc" becomes "x.y.Abc.sec".
		        helpID = helpID.Insert( match.Index + 1, CultureInfo.CurrentCulture.TextInfo.ToTitleCase( implicitUnit ) + "." );
		      }
		    }
		    return helpID;
		  }

		public const string HelpExeRelativePath = @"Help\MathcadPrime_help.exe";

		public static int HelpprocessId = -1;

		#region Remote (Browser) Help

		public static void RemoteBrowserNavigateTo(string url)
		{
			try
			{
				object o = null;

        // A null field means there is no live window yet or the last one quit, so a new instance
        // is made.
        if (RemoteBrowser == null)
        {
          CreateNewIeInstanceAndWireEvents();
        }

		IWebBrowserApp ieb = (IWebBrowserApp)RemoteBrowser;
		ieb.Visible = true;
		ieb.Navigate( url, ref o, ref o, ref o, ref o );
	  }
      catch (Exception)
      {
        // Any failure drops the cached browser and hands the URL to the shell, which opens it with
        // the default handler; errors there are ignored.
        RemoteBrowser = null;

        try
        {
          var browserExe = url;
          ProcessStartInfo startInfo = new ProcessStartInfo
          {
            FileName = browserExe,
            UseShellExecute = true
          };
          Process process = new Process() { StartInfo = startInfo };
          // Start the process with the info we specified.
          process.Start();
        }
        catch (Exception)
        {
          
        }
      }
		}

		/// <summary>
		/// Clearing the field makes the next navigation create a fresh window instead of using a
		/// closed one.
		/// </summary>
		static void RemoteBrowser_OnQuit()
		{
			RemoteBrowser = null;
		}

		static private string GenerateRemoteDMPHelpString(string serverPath, string topicId)
		{
			// A missing trailing slash is added; "srv/help" with topic "t1" gives
			// "srv/help/index.jspx?id=t1&action=show".
			if (!serverPath.EndsWith(Slash))
			{
				serverPath += Slash;
			}
			return string.Format("{0}index.jspx?id={1}&action=show", serverPath, topicId);
		}

		public static void ShowTopicRemote(string helpPath, string helpId)
		{
			RemoteBrowserNavigateTo(GenerateRemoteDMPHelpString(helpPath, helpId));
		}

		public static void CloseRemoteBrowserWindow()
		{
			// Errors from Quit are ignored.
			try
			{
				if (RemoteBrowser != null)
				{
					((IWebBrowser2)RemoteBrowser).Quit();
				}
			}
			catch (Exception)
			{
				
			}
			
		}
		#endregion
		#endregion
	}
}
