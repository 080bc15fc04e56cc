/*
 * Converts one old worksheet at a time by opening it in a late-bound automation host, saving it in
 * the new format and recording the outcome as an XML log. ConvertWorksheet clears the abort flag
 * and the last failure message, runs Convert, and then writes the log unless the names were
 * rejected. Convert checks the paths and the destination file before it touches the host, so those
 * failures never start the program. Application creates the host lazily and keeps it in
 * _application until Dispose quits and releases it. The flags are volatile so that
 * AbortConversionIfRunning, called while a conversion runs, can signal it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using ConverterShared;
using mcautomation;

namespace ConverterLoader
{
    /// <summary>
    /// Converts old worksheets to the new package format by driving the old desktop program
    /// through its automation interface: it opens the worksheet there, saves it as mcMCDX and
    /// writes a log beside the destination (LogUtilities.GetLogFile). The program's class is
    /// created by the name in the appSetting "ConverterHost" (a type name or a COM ProgID), started
    /// on first use and quit on Dispose, and its members are called by name (late binding). The messages of the log come from the dictionary given to
    /// the constructor (keys ConverterLoader.Converted and ConverterLoader.Failed).
    /// </summary>
    public class XmcdToMcdxConverter : IConverterLoader
    {
        public const string HostSetting = "ConverterHost";

        /// <summary>
        /// Values are looked up by key and cast to string in WriteLog.
        /// </summary>
        private readonly IDictionary _messages;
        /// <summary>
        /// Null until the first call to Application and again after Dispose, so a later call starts
        /// a new host.
        /// </summary>
        private dynamic _application;
        /// <summary>
        /// True only from the moment the host is obtained until Convert returns.
        /// </summary>
        private volatile bool _running;
        private volatile bool _abortRequested;
        /// <summary>
        /// The message of the exception Convert caught, if any; WriteLog appends it to the details.
        /// </summary>
        private string _failure;

        public XmcdToMcdxConverter(IDictionary messages)
        {
            _messages = messages;
        }

        /// <summary>
        /// Only checks that the setting resolves to a type; the program is not started.
        /// </summary>
        public bool CanConversionProceed
        {
            get { return HostType() != null; }
        }

        public string GetUpdatedDestinationPath(string destinationFileName)
        {
            return Path.GetFullPath(destinationFileName);
        }

        /// <summary>
        /// Starts the host if needed, opens the worksheet and turns the text of each include region
        /// into a full path relative to the worksheet's folder. The worksheet is closed without
        /// saving even when reading the regions throws.
        /// </summary>
        public string[] GetIncludedWorksheets(string fileName)
        {
            var included = new List<string>();
            dynamic worksheet = Application().Worksheets.Open(Path.GetFullPath(fileName));
            try
            {
                foreach (dynamic region in worksheet.Regions)
                {
                    // region.Type is dynamic, so both sides are compared as int.
                    if ((int)region.Type == (int)MCRegionType.mcIncludeRegion)
                    {
                        string path = region.ToString();
                        included.Add(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), path)));
                    }
                }
            }
            finally
            {
                worksheet.Close(MCSaveOption.mcDiscardChanges);
            }
            return included.ToArray();
        }

        public ConverterResults ConvertWorksheet(string originalFileName, string destinationFileName, string mathcadVersion)
        {
            _abortRequested = false;
            _failure = null;
            ConverterResults result = Convert(originalFileName, destinationFileName);
            // The log path is derived from the destination name, which may be empty or invalid in
            // this case.
            if (result != ConverterResults.E_FAIL_WORKSHEET_NAME_ERROR)
            {
                WriteLog(originalFileName, destinationFileName, mathcadVersion, result);
            }
            return result;
        }

        private ConverterResults Convert(string originalFileName, string destinationFileName)
        {
            if (string.IsNullOrEmpty(originalFileName) || string.IsNullOrEmpty(destinationFileName) ||
                originalFileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
                destinationFileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return ConverterResults.E_FAIL_WORKSHEET_NAME_ERROR;
            }
            if (!File.Exists(originalFileName))
            {
                return ConverterResults.E_FAIL_WORKSHEET_WAS_NOT_FOUND;
            }
            if (File.Exists(destinationFileName))
            {
                if (new FileInfo(destinationFileName).IsReadOnly)
                {
                    return ConverterResults.E_FAIL_DESTINATION_FILE_IS_READONLY;
                }
                try
                {
                    // Opening with FileShare.None throws IOException while another process holds
                    // the file. The stream is closed at once.
                    using (new FileStream(destinationFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                }
                catch (IOException)
                {
                    return ConverterResults.E_FAIL_DESTINATION_FILE_USED_BY_OTHER_PROCESS;
                }
            }

            dynamic application;
            try
            {
                // No configured type gives "not found", a COMException while creating the host
                // gives a registration error, and any other exception gives "not started".
                if (HostType() == null) return ConverterResults.E_FAIL_MATHCAD_WAS_NOT_FOUND;
                application = Application();
            }
            catch (COMException)
            {
                return ConverterResults.E_FAIL_MATHCAD_COM_REGISTRATION_ERROR;
            }
            catch (Exception)
            {
                return ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED;
            }

            // Set only once the host exists, so an abort requested earlier is ignored.
            _running = true;
            try
            {
                dynamic worksheet = application.Worksheets.Open(Path.GetFullPath(originalFileName));
                try
                {
                    // An abort that arrives while Open runs is seen here, before anything is
                    // saved.
                    if (_abortRequested) return ConverterResults.S_ABORTED_BY_USER;
                    // Deleting first means the file existing after SaveAs shows that the save
                    // produced it.
                    File.Delete(destinationFileName);
                    worksheet.SaveAs(Path.GetFullPath(destinationFileName), MCFileFormat.mcMCDX);
                }
                finally
                {
                    worksheet.Close(MCSaveOption.mcDiscardChanges);
                }
                if (_abortRequested) return ConverterResults.S_ABORTED_BY_USER;
                return File.Exists(destinationFileName) ? ConverterResults.S_OK : ConverterResults.E_FAIL_MCDX_CONVERTER_INTERNAL_ERROR;
            }
            catch (Exception e)
            {
                _failure = e.Message;
                // Any exception after an abort request is reported as the abort.
                return _abortRequested ? ConverterResults.S_ABORTED_BY_USER : ConverterResults.E_FAIL_MATHCAD_COM_UNKNOWN_ERROR;
            }
            finally
            {
                _running = false;
            }
        }

        /// <summary>
        /// Sets the flag, then closes every worksheet in the host without saving. Errors are
        /// ignored, and Convert reports the abort when it resumes.
        /// </summary>
        public void AbortConversionIfRunning()
        {
            if (!_running) return;
            _abortRequested = true;
            try
            {
                _application.CloseAll(MCSaveOption.mcDiscardChanges);
            }
            catch (Exception)
            {
                // the conversion sees the request once the program returns
            }
        }

        /// <summary>
        /// The finally clears the field even when Quit throws; that exception still reaches the
        /// caller.
        /// </summary>
        public void Dispose()
        {
            if (_application == null) return;
            try
            {
                _application.Quit(MCSaveOption.mcDiscardChanges);
            }
            finally
            {
                // A .NET type named by the setting is not a COM object and is not released.
                if (Marshal.IsComObject((object)_application)) Marshal.ReleaseComObject((object)_application);
                _application = null;
            }
        }

        private dynamic Application()
        {
            // Creates the host once; later calls reuse it.
            return _application ?? (_application = Activator.CreateInstance(HostType()));
        }

        /// <summary>
        /// Reads the setting on every call. A .NET type name is tried first, then a COM ProgID, and
        /// any error yields null.
        /// </summary>
        private static Type HostType()
        {
            string name = ConfigurationManager.AppSettings[HostSetting];
            if (string.IsNullOrEmpty(name)) return null;
            Type type = Type.GetType(name, false);
            if (type != null) return type;
            try
            {
                return Type.GetTypeFromProgID(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates or overwrites the log. For S_OK, the message gets a destination attribute with
        /// the destination path and the text under ConverterLoader.Converted. For any other result,
        /// it gets a result attribute with the enum name and the text under ConverterLoader.Failed.
        /// </summary>
        private void WriteLog(string originalFileName, string destinationFileName, string version, ConverterResults result)
        {
            string logFile = LogUtilities.GetLogFile(destinationFileName);
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(logFile, settings))
            {
                writer.WriteStartElement("converter");
                writer.WriteStartElement("messages");
                writer.WriteStartElement("message");
                writer.WriteAttributeString("source", originalFileName);
                writer.WriteAttributeString(result == ConverterResults.S_OK ? "destination" : "result", result == ConverterResults.S_OK ? destinationFileName : result.ToString());
                writer.WriteString((string)_messages[result == ConverterResults.S_OK ? "ConverterLoader.Converted" : "ConverterLoader.Failed"]);
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Four lines joined by Environment.NewLine, plus a Message line only when Convert
                // caught an exception.
                writer.WriteElementString("details", string.Format(
                    "Source: {0}{4}Destination: {1}{4}Worksheet version: {2}{4}Result: {3}",
                    originalFileName, destinationFileName, version, result, Environment.NewLine) +
                    (_failure == null ? "" : Environment.NewLine + "Message: " + _failure));
                writer.WriteEndElement();
            }
        }
    }
}
