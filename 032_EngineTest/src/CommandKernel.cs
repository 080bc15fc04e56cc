using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Engine.Command;

namespace Engine.Test
{
    /// <summary>
    /// The editor mcengtest and ReformatCommand drive: run-wide settings from the command line,
    /// the requests queued by --eval and the like, run in order by ProcessRequests, and the XML
    /// log of a script.
    /// </summary>
    public class CommandKernel : VirtualEditor
    {
        public static string CommandName = "mcengtest";
        public static string CommandPrompt = "mcengtest> ";
        public static bool DefaultBatchMode = false;
        public static IgnorableActionName DisabledScriptAction = IgnorableActionName.Hurry;
        public static IgnorableActionName OptionalScriptAction = IgnorableActionName.Optional;
        public static List<string> EnabledTags = new List<string>();
        public static string CopyRoot = "";
        public static string SourceRoot = "";
        public static string SymbolicEngine = "";
        public static bool DisableUserEfisByDefault = false;
        public static bool ResetSymbolicAssumptionsAfterScript = false;
        public static bool WriteOverview = true;
        public static string OverviewName = "overview.html";
        public static string OverviewPath = "";
        public static bool OverviewSubdirs = false;
        public static DateTime ExecutionTime = DateTime.Now;
        public static string ExecutionUID = "";

        public static string ExecutionTimeString
        {
            get { return ExecutionTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        public bool BatchMode = DefaultBatchMode;

        readonly Queue<CommandPair> m_Requests = new Queue<CommandPair>();
        string m_LogFile;

        /// <summary>
        /// Naming a script starts its XML log; setting null again writes the log beside the
        /// script (or into the output path) as &lt;script&gt;.log.xml.
        /// </summary>
        public string LogFile
        {
            get { return m_LogFile; }
            set
            {
                if (value != null)
                {
                    m_XmlDocument = new XmlDocument();
                    XmlElement test = m_XmlDocument.CreateElement(s_xmlTest);
                    test.SetAttribute(s_xmlName, value);
                    m_XmlDocument.AppendChild(test);
                }
                else if (m_LogFile != null && m_XmlDocument != null)
                {
                    string name = m_LogFile + ".log.xml";
                    if (!string.IsNullOrEmpty(OutPath)) name = Path.Combine(OutPath, Path.GetFileName(name));
                    m_XmlDocument.Save(name);
                    m_XmlDocument = null;
                }
                m_LogFile = value;
            }
        }

        /// <summary>The script's path below SourceRoot, placed under CopyRoot and the run's UID.</summary>
        public static string ToCopyFilename(string filename)
        {
            string full = Path.GetFullPath(filename);
            string root = SourceRoot == "" ? Directory.GetCurrentDirectory() : Path.GetFullPath(SourceRoot);
            string rel = full.StartsWith(root) ? full.Substring(root.Length).TrimStart('/', '\\') : Path.GetFileName(full);
            return Path.Combine(Path.Combine(CopyRoot, ExecutionUID), rel);
        }

        /// <summary>The link to a script from the overview: its copy, or the script itself.</summary>
        public static string ToVirtualFilename(string filename)
        {
            if (filename == null) return "";
            return OverviewSubdirs ? ToCopyFilename(filename).Replace('\\', '/') : new Uri(Path.GetFullPath(filename)).AbsoluteUri;
        }

        public void EnqueueRequest(CommandPair pair)
        {
            m_Requests.Enqueue(pair);
        }

        public void EnqueueRequest(string request, InputModeName mode)
        {
            EnqueueRequest(new CommandPair(request, mode));
        }

        /// <summary>
        /// Runs the queued requests in order. Command-mode requests are script lines: a bare word
        /// that names a command starts a line, and the expressions after it are its arguments.
        /// Other requests are inserted at the cursor as regions, translated to RL. The values of
        /// all regions are shown at the end.
        /// </summary>
        public void ProcessRequests()
        {
            if (m_Requests.Count == 0) return;
            TestScript script = TestScript.TryCreateMinimal(this);
            StringBuilder lines = new StringBuilder();
            while (m_Requests.Count > 0)
            {
                CommandPair p = m_Requests.Dequeue();
                if (p.Mode == InputModeName.Command)
                {
                    string word = p.Request.Trim();
                    bool isCommand = word.Length > 0 && word[0] != '(' && EngineCommand.GetCommandMethodName(
                        new EngineCommand(script, word, new string[0], null).CanonicalizeCommand(word)) != null;
                    lines.Append(isCommand && lines.Length > 0 ? "\n" : " ").Append(word);
                    continue;
                }
                string rl = CommandUtils.ToRL(p.Request, p.Mode);
                if (!CurrentDocument.UsingWorkers) CurrentDocument.StartWorkers();
                CurrentDocument.StartRequest(ref rl, EditingModeName.InsertModeName, null);
            }
            if (lines.Length > 0) script.ExecuteLines(lines.ToString());
            VirtualDocument doc = CurrentDocument;
            for (int i = 0; i < doc.ActiveSize; i++)
            {
                if (doc.ClassifyRegionRequestAt(i) == RegionClassification.Definition) continue;
                doc.WaitWithTimeoutAt(i, false, DefaultWait);
                System.Collections.IDictionary d = doc.PeekValue(i);
                Exception e = CommandUtils.SelectPrimaryErrorFromDictionary(d);
                Console.WriteLine("{0} = {1}", doc.RegionRequestStringAt(i),
                    e != null ? CommandUtils.ToErrMsgString(e) : ToDisplayString(d));
            }
        }
    }
}
