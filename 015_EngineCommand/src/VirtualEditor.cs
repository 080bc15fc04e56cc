/*
 * Holds the state that a test script drives: a named set of VirtualDocuments with one current, the
 * modes and tolerances that commands read and set, and console output. New instance fields take
 * their initial values from the static Default fields, so changing a default affects only editors
 * created later. The current document is created as "main" on first use, and again after every
 * document has been unloaded or discarded. Output methods print either always or only in verbose
 * mode. EngineUtils separately flags quoted bare numbers in script text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Engine.Command
{
    /// <summary>Checks of what a script is about to run.</summary>
    public static class EngineUtils
    {
        /// <summary>
        /// A quoted literal that holds a bare number ("3" rather than 3) is suspicious: the engine
        /// would take it as a string, not as the number the script most likely means.
        /// </summary>
        public static bool IsSuspiciousLiteral(string text, out string reason)
        {
            reason = null;
            // Matches double quotes around optional spaces, an optional sign, digits, an optional
            // fraction and an optional exponent. "\" 3.5 \"" and "\"1e5\"" match, while "\".5\""
            // and "\"3a\"" do not. Only the first match is reported.
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(text, "\"\\s*[-+]?[0-9]+(\\.[0-9]*)?([eE][-+]?[0-9]+)?\\s*\"");
            if (!m.Success) return false;
            reason = string.Format("Suspicious unboxed literal {0}: a number in quotes is a string.", m.Value);
            return true;
        }
    }

    /// <summary>
    /// The editor a script drives: its documents (one current), the modes the commands set, and
    /// the console output (info, errors, headings), mirrored in an XML report when one is open.
    /// </summary>
    public class VirtualEditor
    {
        public static string s_xmlTest = "test", s_xmlSection = "section", s_xmlCommand = "command",
            s_xmlInput = "input", s_xmlError = "error", s_xmlComment = "comment", s_xmlKind = "kind",
            s_xmlSticky = "sticky", s_xmlNormal = "normal", s_xmlImplicit = "implicit", s_xmlYes = "yes",
            s_xmlNo = "no", s_xmlTitle = "title", s_xmlProperties = "properties", s_xmlProperty = "property",
            s_xmlName = "name", s_xmlValue = "value";

        /// <summary>
        /// Static and mutable, and copied into the instance fields below when each editor is
        /// constructed.
        /// </summary>
        public static DisplayModeName DefaultDisplayMode = DisplayModeName.SimplifiedXML;
        public static InputModeName DefaultInputMode = InputModeName.RL;
        public static DocumentStatusName DefaultLevel = DocumentStatusName.unknown | DocumentStatusName.normal;
        public static TimeoutModeName DefaultTimeoutMode = TimeoutModeName.Error;
        public static string DefaultOutPath = null;
        public static string DefaultBaseDir = null;
        public static bool DefaultRecursive = false;
        public static bool DefaultDebugMode = false;
        public static bool DefaultTraceCallbacks = false;
        public static bool DefaultVerbose = false;
        public static bool DefaultShowLineNumbers = true;
        /// <summary>
        /// Computed once, when the type is initialised, from the folder of this assembly.
        /// </summary>
        public static string DefaultAssemblyPath = CommandUtils.AssemblyFileFolder(typeof(VirtualEditor).Assembly);
        public static string DefaultAppData = null;

        public XmlDocument m_XmlDocument = null;

        public DisplayModeName DisplayMode = DefaultDisplayMode;
        public InputModeName InputMode = DefaultInputMode;
        public DocumentStatusName Level = DefaultLevel;
        public TimeoutModeName TimeoutMode = DefaultTimeoutMode;
        public string OutPath = DefaultOutPath;
        public string BaseDir = DefaultBaseDir;
        public bool Recursive = DefaultRecursive;
        public bool DebugMode = DefaultDebugMode;
        public bool TraceCallbacks = DefaultTraceCallbacks;
        public bool Verbose = DefaultVerbose;
        public bool ShowLineNumbers = DefaultShowLineNumbers;
        public string AssemblyPath = DefaultAssemblyPath;
        public string AppData = DefaultAppData;
        public AlertLevelName AlertLevel = AlertLevelName.Info;
        public bool AutoEvalMode = true;
        public bool CheckUnboxedMode = false;
        public double FuzzMode = 1e-12;
        public double NearMode = 1e-12;
        public string ShowAssertPredicate = "=";
        public ShowMatrixModeName ShowMatrixMode = ShowMatrixModeName.Single;
        public ShowScalarModeName ShowScalarMode = ShowScalarModeName.Single;
        public MatrixDirectionName MatrixDirection = MatrixDirectionName.ColumnMajor;
        public bool ShowExecutionTime = false;
        public bool SpeedCalibrated = false;
        public double SpeedCalibration = 1.0;
        public int DefaultWait = 10000;

        /// <summary>
        /// Names are unique because CreateDocument refuses a name that is already taken.
        /// </summary>
        readonly List<VirtualDocument> m_Documents = new List<VirtualDocument>();
        VirtualDocument m_CurrentDocument;

        /// <summary>The current document, made on first use.</summary>
        public VirtualDocument CurrentDocument
        {
            get
            {
                // The current document is null only before first use or after the list has been
                // emptied, so creating "main" here cannot clash with an existing name.
                if (m_CurrentDocument == null) CreateDocument("main");
                return m_CurrentDocument;
            }
        }

        public IEnumerable<VirtualDocument> GetDocuments() { return m_Documents; }

        VirtualDocument Find(string name)
        {
            // Returns the document with that name, or null.
            return m_Documents.Find(d => d.Name == name);
        }

        /// <summary>Makes a document and selects it; false if the name is taken.</summary>
        public bool CreateDocument(string name)
        {
            // Every new document starts its own engine from the current AssemblyPath and AppData,
            // and it becomes the current document.
            if (Find(name) != null) return false;
            m_CurrentDocument = new VirtualDocument(name, AssemblyPath, AppData);
            m_Documents.Add(m_CurrentDocument);
            return true;
        }

        public bool SelectDocument(string name)
        {
            VirtualDocument d = Find(name);
            if (d == null) return false;
            m_CurrentDocument = d;
            return true;
        }

        public bool DiscardDocument(string name)
        {
            VirtualDocument d = Find(name);
            if (d == null) return false;
            // Disposes the engine before removing the document. If the discarded document was
            // current, the first remaining one takes its place, or null so that the next use
            // creates "main".
            d.Unload();
            m_Documents.Remove(d);
            if (d == m_CurrentDocument) m_CurrentDocument = m_Documents.Count > 0 ? m_Documents[0] : null;
            return true;
        }

        /// <summary>Unloads every document; the next use starts a fresh one.</summary>
        public void Unload()
        {
            foreach (VirtualDocument d in m_Documents) d.Unload();
            m_Documents.Clear();
            m_CurrentDocument = null;
        }

        /// <summary>
        /// May create the "main" document, and with it an engine, just to answer this.
        /// </summary>
        public string GetEngineVersion() { return CurrentDocument.GetEngineVersion(); }

        // --- output

        static string Format(string fmt, object[] args) { return args.Length == 0 ? fmt : string.Format(fmt, args); }

        /// <summary>Echo of the script's commands and their answers: shown in verbose mode only.</summary>
        public void ShowInfo(string s)
        {
            // Prints nothing unless Verbose is set.
            if (Verbose) Console.WriteLine(s);
        }

        /// <summary>
        /// With no arguments the text is printed as given, so braces in a plain message are not
        /// treated as format items.
        /// </summary>
        public void ShowError(string fmt, params object[] args) { Console.WriteLine(Format(fmt, args)); }
        public void Announce(string fmt, params object[] args) { Console.WriteLine(Format(fmt, args)); }

        public void ShowHeading(int level, string text)
        {
            // The heading is prefixed by level '=' signs, so level 2 and "Setup" print "== Setup".
            if (Verbose) Console.WriteLine("{0} {1}", new string('=', level), text);
        }

        public void ShowLabeledText(string label, string text)
        {
            if (Verbose) Console.WriteLine("{0}: {1}", label, text);
        }

        public void ShowLineInteractively(string s) { Console.WriteLine(s); }
        public void ShowStringInteractively(string s) { Console.Write(s); }

        /// <summary>
        /// Uses the editor's current DisplayMode, which starts as DefaultDisplayMode.
        /// </summary>
        public string ToDisplayString(object obj) { return CommandUtils.ToDisplayString(obj, DisplayMode); }
        public string ToDisplayString(object obj, DisplayModeName mode) { return CommandUtils.ToDisplayString(obj, mode); }
        public string ToExecutionTimeString(object obj, double calibration) { return CommandUtils.ToExecutionTimeString(obj, calibration); }
        public string ToLabelsMappingString(object obj) { return CommandUtils.ToLabelsMappingString(obj); }
    }
}
