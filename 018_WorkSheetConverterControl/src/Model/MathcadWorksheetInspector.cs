/*
 * Detects a worksheet file's version from its extension and contents and returns a label string,
 * or null when the version can't be determined. Binary .mcd/.mct files are read by a short text
 * header, whose four-character code is looked up in a fixed table. XML files, plain or
 * GZip-compressed, are parsed, and the root element's version attribute is looked up in a second
 * table. A missing file, unreadable content, wrong marker or unknown code gives null rather than
 * an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.XPath;

namespace WorkSheetConverterControl.Model
{
    class MathcadWorksheetInspector
    {
        /// <summary>
        /// Null covers both an absent file and an unrecognized one, so callers can't tell those
        /// cases apart from the result.
        /// </summary>
        public static string GetSourceFileVersion(string sourcePath)
        {
            if (!File.Exists(sourcePath))
            {
                return null;
            }
            string version = null;
            try
            {
                // The extension match ignores case, so ".MCD" takes the same branch as ".mcd"; any
                // other extension leaves version null.
                string ext = Path.GetExtension(sourcePath).ToLower();
                switch (ext)
                {
                    case ".mcd":
                    case ".mct":
                        using (var reader = new StreamReader(sourcePath))
                        {
                            var chardata = new char[11];
                            // Only the first 11 characters are needed: characters 0–4 hold the
                            // marker and 7–10 the code. E.g. a header starting ".MCAD" whose
                            // characters 7–10 are "1100" gives "11".
                            reader.Read(chardata, 0, 11);

                            string magicString = new string(chardata, 0, 5);
                            string versionNumber = new string(chardata, 7, 4);
                            // This break leaves the switch on extension without consulting the
                            // table, so a wrong marker returns null.
                            if (magicString != ".MCAD") break;

                            switch (versionNumber)
                            {
                                case "0402":
                                    version = "6";break;
                                case "0600":
                                    version = "7";break;
                                case "0800":
                                    version = "8"; break;
                                case "0900":
                                    version = "2000"; break;
                                case "1000":
                                    version = "2001"; break;
                                case "1005":
                                    version = "2001i"; break;
                                case "1100":
                                    version = "11"; break;
                                case "1202":
                                    version = "12"; break;
                            }
                        }
                        break;
                    case ".xmcdz":
                    case ".xmctz":
                        // Compressed variants are passed through GZipStream, so ReadVersionFromXml
                        // sees the same XML it would read from an uncompressed file.
                        using (var inputFileStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
                        using (var decompressionStream = new GZipStream(inputFileStream, CompressionMode.Decompress))
                        {
                            version = ReadVersionFromXml(decompressionStream);
                        }
                        break;
                    case ".xmcd":
                    case ".xmct":
                        using (var inputFileStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
                        {
                            version = ReadVersionFromXml(inputFileStream);
                        }
                        break;
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
                // ignored
            }
            // A failure while opening, reading or parsing happens before version is assigned, so
            // it is swallowed above and null is returned.
            return version;
        }

        /// <summary>
        /// Parses the whole stream and reads only the root element's version attribute. A root
        /// without that attribute, or a value not in the table, returns null. E.g. version="3.0.3"
        /// gives "14/15".
        /// </summary>
        private static string ReadVersionFromXml(Stream stream)
        {
            string version = null;

            // DTDs are ignored and no resolver is set, so a DOCTYPE neither fails the parse nor
            // causes external resources to be fetched.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            var document = new XPathDocument(XmlReader.Create(stream, settings));
            var expression = XPathExpression.Compile("/*/@version");
            XPathNodeIterator iterator = document.CreateNavigator().Select(expression);
            if (iterator.MoveNext())
            {
                string versionNumber = iterator.Current.Value;
                switch (versionNumber)
                {
                    case "1.0.4":
                        version = "12"; break;
                    case "2.0.2":
                        version = "13"; break;
                    case "3.0.3":
                        version = "14/15"; break;
                }
            }
            return version;
        }

    }
}
