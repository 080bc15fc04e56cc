// Stand-in for the local help program, an outside program that is not served, which the help client of
// 029_DMPHelpServerUtility starts with "-xmlRpcPort N" and calls over XML-RPC on localhost:N.
// It answers the client's calls: DMPHelpRpc.isRunning, display (prints and keeps the topic instead of
// opening a help window), getPort (its own port: it serves nothing else) and destroy (answers, then stops).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace DMPHelpServer
{
	public sealed class HelpServer : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly ManualResetEvent m_stopped = new ManualResetEvent(false);

		public int Port { get; private set; }
		/// <summary>The topic last asked for.</summary>
		public string Topic { get; private set; }

		public HelpServer(int port)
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
			if (Answer(context))
				Dispose();
			else
				m_listener.BeginGetContext(OnRequest, null);
		}

		// Returns true when the call asks the server to stop.
		bool Answer(HttpListenerContext context)
		{
			string method = null;
			string[] parameters = new string[0];
			try
			{
				XElement call = XDocument.Load(context.Request.InputStream).Root;
				method = (string)call.Element("methodName");
				parameters = call.Descendants("param").Select(p => p.Element("value").Value).ToArray();
			}
			catch (Exception e) when (e is System.Xml.XmlException || e is NullReferenceException)
			{
			}

			XElement value = new XElement("boolean", "1");
			if (method == "DMPHelpRpc.getPort")
				value = new XElement("i4", Port);
			else if (method == "DMPHelpRpc.display" && parameters.Length == 1)
			{
				Topic = parameters[0];
				Console.WriteLine("display " + Topic);
			}
			else if (method != "DMPHelpRpc.isRunning" && method != "DMPHelpRpc.destroy")
				value = null;

			XElement body = value != null
				? new XElement("params", new XElement("param", new XElement("value", value)))
				: new XElement("fault", new XElement("value", new XElement("struct",
					new XElement("member", new XElement("name", "faultCode"), new XElement("value", new XElement("int", 1))),
					new XElement("member", new XElement("name", "faultString"), new XElement("value", "no method " + method + " with these parameters")))));
			context.Response.ContentType = "text/xml";
			context.Response.KeepAlive = false; // no connection outlives the call, nor the server
			using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
				writer.Write(new XDocument(new XElement("methodResponse", body)).ToString());
			return method == "DMPHelpRpc.destroy";
		}

		static int Main(string[] args)
		{
			int index = Array.IndexOf(args, "-xmlRpcPort");
			int port;
			if (index < 0 || index + 1 >= args.Length || !int.TryParse(args[index + 1], out port))
			{
				Console.Error.WriteLine("usage: DMPHelpServer -xmlRpcPort <port>");
				return 1;
			}
			using (HelpServer server = new HelpServer(port))
			{
				Console.WriteLine("help server on http://localhost:" + port + "/");
				server.WaitForExit(Timeout.Infinite);
			}
			return 0;
		}
	}
}
