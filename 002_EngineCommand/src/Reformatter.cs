using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using Engine.Misc;

namespace Engine.Command
{
	public class Reformatter
	{
		private string m_AssemblyPath = "";

		public string AssemblyPath
		{
			get { return m_AssemblyPath; }
			set { m_AssemblyPath = value; }
		}

		/*
		 * ApplyXsltToFile
		 * 
		 * Applies a specified XSLT to an input text file and returns the transformed version.
		 */
		public string ApplyXsltToFile(string xslt, string inputFile)
		{
			StringWriter outputStringWriter = new StringWriter();

			string[] xsltList = { xslt };

			using (StreamReader inputReader = new StreamReader(inputFile))
			{
				XmlPipe(inputReader, xsltList, outputStringWriter);
			}

			string result = outputStringWriter.ToString();

			// The final result has namespace declarations stripped, whatever the stylesheet
			// emitted.
			result = XmlUtils.StripXmlnsAttrs(result);

			return result;
		}

		/*
		 * ApplyXsltToString
		 * 
		 * Applies a specified XSLT to an input string and returns the transformed version.
		 */
		public string ApplyXsltToString(string xslt, string inputString)
		{
			StringWriter outputStringWriter = new StringWriter();

			string[] xsltList = { xslt };

			XmlPipe(new StringReader(inputString), xsltList, outputStringWriter);

			string result = outputStringWriter.ToString();

			result = XmlUtils.StripXmlnsAttrs(result);

			return result;
		}

		/*
		 * XmlPipe
		 * 
		 * Applies a series of XSLT transforms to the given source.  
		 * Each transform is applied to the output of the previous one.
		 * The pipe stops when the last transform is applied.
		 * 
		 * source		A TextReader supplying the XML data to be transformed.
		 * 
		 * transforms	A list of URIs to XSLT transform files.
		 * 
		 * sink			A TextWriter to which the transformed output is directed.
		 */
		public void XmlPipe(TextReader source, string[] transforms, TextWriter sink)
		{
			// Both the document() function and embedded script are enabled for every stylesheet in
			// the list.
			XsltSettings settings = new XsltSettings(true, true);
			XslCompiledTransform t = new XslCompiledTransform(true);

			XmlExtensions extension = new XmlExtensions();
			XsltArgumentList args = new XsltArgumentList();
			// Stylesheets reach StripXmlnsAttrs through this namespace URI; a stylesheet declaring
			// a different URI for the prefix will not find the extension.
			args.AddExtensionObject("urn:EngineXmlUtils", extension);

			XmlReaderSettings readerSettings = new XmlReaderSettings();

			readerSettings.Schemas.Add("http://schemas.selnozo.com/worksheet30", (m_AssemblyPath + @"\schema\Worksheet30.xsd").Replace('\\', Path.DirectorySeparatorChar));
			readerSettings.Schemas.Add("http://schemas.selnozo.com/math30", (m_AssemblyPath + @"\schema\math30.xsd").Replace('\\', Path.DirectorySeparatorChar));
			readerSettings.Schemas.Add("http://schemas.selnozo.com/units10", (m_AssemblyPath + @"\schema\units10.xsd").Replace('\\', Path.DirectorySeparatorChar));
			readerSettings.Schemas.Add("http://schemas.selnozo.com/provenance10", (m_AssemblyPath + @"\schema\provenance10.xsd").Replace('\\', Path.DirectorySeparatorChar));
			readerSettings.Schemas.Add("http://schemas.selnozo.com/point-release-data", (m_AssemblyPath + @"\schema\PointReleaseData.xsd").Replace('\\', Path.DirectorySeparatorChar));

			// The schemas are registered, but with validation off they are only available to the
			// reader, and input is never rejected for not matching them.
			readerSettings.ValidationType = ValidationType.None;

			XmlReader xmlRdr = XmlReader.Create(source, readerSettings);
			XPathDocument input = new XPathDocument(xmlRdr);

			XmlTextWriter output = null;
			StringWriter intermediateStringWriter = new StringWriter();			

			XmlUrlResolver resolver = new XmlUrlResolver();

			// With an empty list this is -1, the loop never runs and nothing is written to sink.
			int lastTransformIndex = transforms.Length - 1;

			for (int i=0; i < transforms.Length; i++)
			{
				if (i != lastTransformIndex)	// not the last file so write it to an intermediate writer for the next pass.
				{
					output = new XmlTextWriter(intermediateStringWriter);
				}
				else
				{	// we are on the last file so send output to the desired output.
					output = new XmlTextWriter(sink);
				}

				string transform = transforms[i];

				XmlReader transformReader = XmlReader.Create(transform.Replace('\\', Path.DirectorySeparatorChar));
				
				// The same compiled transform is reloaded for each stylesheet, so only the most
				// recently loaded one is in effect when Transform runs.
				t.Load(transformReader, settings, resolver);
				t.Transform(input, args, output);

				if (i != lastTransformIndex) 
				{	// we are not on the last file so setup the input for the next pass through the loop.
					string outputXml = intermediateStringWriter.ToString();

					// Intermediate output is reparsed with the same reader settings, so each later
					// pass sees the same schemas as the first.
					input = new XPathDocument(XmlReader.Create(new StringReader(outputXml), readerSettings));

					// A new writer is needed because StringWriter has no reset; without it the
					// next pass would append to the previous output.
					intermediateStringWriter = new StringWriter();	// this clears the output stream.
				}
				output.Close();
			}
		}

		public class XmlExtensions
		{
			public string StripXmlnsAttrs(string s)
			{
				string result = XmlUtils.StripXmlnsAttrs(s);
				return result;
			}
		}
	}
}
