/*
 * Runs engine test scripts, taking text either from a file or line by line from the console. It
 * splits the text into Lisp-style command lines, runs each one through EngineCommand against a
 * CommandKernel supervisor, and tallies command and assertion outcomes. ExecuteLines drives the
 * loop: FindCommandStart skips comments and collects '#' notes, each command is pre-processed
 * (subset check, echo, XML log entry) and then executed, and commands that finish are queued with
 * their notes for Save. Assertions report through AssertionSucceeded and AssertionFailed, which
 * feed the innermost open AssertionGroup if there is one, or otherwise count directly and throw.
 * Most settings forward to the supervisor, so it must stay set until Unload.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;

using Engine.Misc;
using Engine.Command;

namespace Engine.Test
{
    public class TestScript
    {
        /// <summary>
        /// Collects the results of several subassertions so that together they count as one
        /// assertion. TestScript keeps these groups on a stack, and the innermost group receives
        /// every report until EndAssertionGroup closes it.
        /// </summary>
        public class AssertionGroup
        {
            /// <summary>
            /// The rule ProcessAssertions uses to decide pass or fail. The constructor always
            /// replaces this OR default.
            /// </summary>
            private AssertionGroupType m_AggregationMode = AssertionGroupType.OR;
            /// <summary>
            /// Failure messages in arrival order. When the group fails they are appended, indented,
            /// under the summary line.
            /// </summary>
            private Queue<String> m_MessageQueue = new Queue<String>();
            private string m_Description;
            private int m_AssertAttempts;
            private int m_AssertSuccesses;
            /// <summary>
            /// Commands allowed while this group is innermost. An empty array means no restriction,
            /// because ExecuteLines checks the subset only when its Length is above zero.
            /// </summary>
            private string[] m_CommandSubset = new string[0];
            public string [] CommandSubset
            {
                get 
                { 
                    return m_CommandSubset;
                }
            }

            /// <summary>
            /// Records a failed subassertion: it counts as an attempt but not a success, and its
            /// message is kept for the report.
            /// </summary>
            public void NoticeFailure(String s) 
            {
                m_MessageQueue.Enqueue(s);
                m_AssertAttempts++;       
            }
            public void NoticeSuccess() 
            {
                m_AssertAttempts++;        
                m_AssertSuccesses++;
            }
            public AssertionGroup(AssertionGroupType mode, string description, string [] commandSubset) 
            {
                m_AggregationMode = mode;
                m_AssertAttempts = 0;
                m_AssertSuccesses = 0;
                m_Description = description;
                m_MessageQueue.Clear();
                m_CommandSubset = commandSubset;
            }
            /// <summary>
            /// Applies the mode to the counters and returns "" on pass or a report on failure.
            /// Example: AND with 3 attempts and 2 successes fails. With no description it yields
            /// "Multiple Assert: Expected and of 3 subassertions to succeed, but 2 did.", followed
            /// by each queued message on its own line, indented two spaces.
            /// </summary>
            public String ProcessAssertions() 
            {
                bool pass;

                // NONE passes only with zero successes, ONE with exactly one, OR with at least
                // one, and AND when every attempt succeeded. Any other value throws.
                switch (m_AggregationMode)
                {
                    case AssertionGroupType.NONE:
                        pass = m_AssertSuccesses == 0;
                        break;
                    case AssertionGroupType.ONE:
                        pass = m_AssertSuccesses == 1;
                        break;
                    case AssertionGroupType.OR:
                        pass = m_AssertSuccesses > 0;
                        break;
                    case AssertionGroupType.AND:
                        pass = m_AssertSuccesses == m_AssertAttempts;
                        break;
                    default:
                        throw new Exception("Unknown mode.");
                }

                StringBuilder sb = new StringBuilder("Multiple Assert: ");

                // The built text is discarded on a pass, so the else branch only matters for a
                // failing group that has a description, which then replaces the summary sentence.
                if (!pass && m_Description == null)
                {
                    sb.AppendFormat("Expected {0} of {1} subassertions to succeed, but {2} did.",
                        this.m_AggregationMode.ToString().ToLower(), 
                        m_AssertAttempts, 
                        m_AssertSuccesses);
                }
                else
                {
                    sb.Append(this.m_Description);
                }

                foreach (String s in m_MessageQueue)
                {
                    sb.AppendLine();
                    sb.Append(Misc.StringUtils.PrefixLines(s, "  "));
                }

                // Callers read an empty string as success. A failure report is never empty, since
                // it always starts with the prefix.
                return pass ? "" : sb.ToString();

            }
        }

        /// <summary>
        /// When true, Execute calls Reset first, so each run starts with zeroed counters and no
        /// saved commands.
        /// </summary>
        bool m_AutoReset = true;
        bool m_Aborted = false;
        int m_AssertionsFailed = 0;
        int m_AssertionsTested = 0;
        /// <summary>
        /// Offset in the script text where the current command starts. CurrentLineNumber turns it
        /// into a line number for error reports.
        /// </summary>
        int m_CommandCharPos;
        int m_CommandsFailed;
        int m_CommandsAttempted;

        /// <summary>
        /// Save record for the current command. It is cleared before each execution, and whatever
        /// it holds afterwards is moved into m_SavedCommands once the command finishes without an
        /// exception.
        /// </summary>
        Queue<string> m_CommandsToSave = new Queue<string>();
        /// <summary>
        /// A line whose first non-blank character is one of these is skipped as a comment.
        /// </summary>
        string m_CommentChars = "/;";

        string m_DisabledKind = null;
        string m_DisabledReason = "";
        List<string> m_DisabledTags = new List<string>();

        DocumentStatusName m_DocumentStatus = DocumentStatusName.Normal;

        string m_FileName = null;
        string m_FileContents = null;
        bool m_Interactive = false;
        bool m_Hurried = false;

        /// <summary>
        /// Replaced in every constructor path by the kernel's level.
        /// </summary>
        DocumentStatusName m_Level = VirtualEditor.DefaultLevel;

        Queue<string> m_NotesQueue = new Queue<string>();
        /// <summary>
        /// A line starting with this character is a note, and a doubled character marks a sticky
        /// note. Only the first character is used when notes are shown or saved back.
        /// </summary>
        string m_NotesChars = "#";

        VirtualEditor m_Supervisor = null;

        /// <summary>
        /// Commands and notes in the order Save writes them, one per line.
        /// </summary>
        Queue<string> m_SavedCommands = new Queue<string>();

        string m_SectionName;
        bool m_SectionNameShown = false;

        bool m_SimulateMcengtestBug = false;

        /// <summary>
        /// Sticky notes persist across commands. m_StickyNotesBroken set means the next sticky line
        /// starts a new block and clears the old one. m_StickyNotesDone means the block is cleared
        /// after the current command. m_StickyNotesSaved keeps the block from being saved again
        /// while it is set.
        /// </summary>
        Queue<string> m_StickyNotes = new Queue<string>();
        bool m_StickyNotesBroken = true;
        bool m_StickyNotesDone = false;
        bool m_StickyNotesSaved = false;

        public bool SimulateMcengtestBug
        {
            get
            {
                return m_SimulateMcengtestBug;
            }
            set
            {
                m_SimulateMcengtestBug = value;
            }
        }

        /// <summary>
        /// Open assertion groups, innermost on top. Nesting lets a closed group report as a single
        /// result to its parent.
        /// </summary>
        Stack<AssertionGroup> m_ActiveAssertionGroups = new Stack<AssertionGroup>();

        private bool AssertionGroupIsActive { get { return m_ActiveAssertionGroups.Count > 0; } }

        /// <summary>
        /// Null when no group is open, so callers check AssertionGroupIsActive first.
        /// </summary>
        private AssertionGroup ActiveAssertionGroup
        {
            get { return m_ActiveAssertionGroups.Count > 0 ? m_ActiveAssertionGroups.Peek() : null; }
        }

        /// <summary>
        /// Opens a new innermost group and switches ExecuteLines to its command subset immediately.
        /// </summary>
        public void StartAssertionGroup( AssertionGroupType mode, string description, string [] commandSubset) 
        {
            this.m_ActiveAssertionGroups.Push(new AssertionGroup(mode, description, commandSubset));
            ReconsiderCommandSubset();
        }

        /// <summary>
        /// Order matters here: the group is evaluated, then popped, and only then reported. That
        /// way the result lands in the enclosing group as one success or failure, or at top level
        /// is counted and may throw AssertionFailure. Throws when no group is open.
        /// </summary>
        public void EndAssertionGroup() 
        {
            if (!AssertionGroupIsActive) 
            {
                throw new Exception("Not inside a multi-assert!");
            }

            string message = this.ActiveAssertionGroup.ProcessAssertions();

            m_ActiveAssertionGroups.Pop();

            ReconsiderCommandSubset();

            if (message.Length > 0) 
            {
                AssertionFailed(false, message);
            }
            else 
            {
                AssertionSucceeded();
            }
        }

        /// <summary>
        /// Inside a group only the group's counters change. Otherwise one more top-level assertion
        /// is counted as tested.
        /// </summary>
        public void AssertionSucceeded() 
        {
            if (AssertionGroupIsActive) 
            {
                ActiveAssertionGroup.NoticeSuccess();
            }
            else 
            {
                m_AssertionsTested++;
            }
        }

        /// <summary>
        /// Inside a group the failure is only recorded and execution continues. At top level it
        /// counts the assertion as tested and throws AssertionFailure. ExecuteLines catches that
        /// and increments m_AssertionsFailed, so the failure count is kept there, not here. bBreak
        /// stops in an attached debugger before throwing.
        /// </summary>
        public void AssertionFailed(bool bBreak, bool bExplicit, string description) 
        {
            if (AssertionGroupIsActive) 
            {
                ActiveAssertionGroup.NoticeFailure(description);
            }
            else 
            {
                m_AssertionsTested++;
                AssertionFailure f = new AssertionFailure(description);
                f.Explicit = bExplicit;

                if (bBreak) 
                {
                    System.Diagnostics.Debugger.Break();
                }

                throw f;
            }
        }

        /// <summary>
        /// Shorthand that always marks the failure as explicit.
        /// </summary>
        public void AssertionFailed(bool bBreak, string description) 
        {
            AssertionFailed(bBreak, true, description);
            return;
        }

        /// <summary>
        /// Commands ExecuteLines accepts right now. The shared empty array means any command is
        /// accepted.
        /// </summary>
        string[] m_CommandSubset = s_NoCommandSubset;
        static string[] s_NoCommandSubset = new string [0];

        /// <summary>
        /// Must run after every push or pop of the group stack so that the allowed commands match
        /// the innermost group.
        /// </summary>
        public void ReconsiderCommandSubset() 
        {
            if (AssertionGroupIsActive) 
            {
                m_CommandSubset = ActiveAssertionGroup.CommandSubset;
            }
            else 
            {
                m_CommandSubset = s_NoCommandSubset;
            }
        }

        /// <summary>
        /// Reads and writes go to the supervisor. The setter throws outside interactive mode.
        /// </summary>
        public bool Verbose
        {
            get
            {
                return m_Supervisor.Verbose;
            }
            set
            {
                if (!m_Interactive)
                {
                    throw new Exception("Can only set verbosity interactively.");
                }
                m_Supervisor.Verbose = value;
            }
        }

        public DocumentStatusName Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public DocumentStatusName DocumentStatus
        {
            get
            {
                return m_DocumentStatus;
            }
            set
            {
                m_DocumentStatus = value;
            }
        }

        public bool Optional
        {
            get
            {
                return !Required;
            }
        }

        public bool Required
        {
            // Checks DocumentStatus against the script's own level.
            get
            {
                return this.RequiredBy(Level);
            }
        }

        /// <summary>
        /// True when DocumentStatus and the given level share at least one flag bit. The status
        /// starts as Unknown for scripts built from text and stays Normal for interactive ones.
        /// </summary>
        public bool RequiredBy(DocumentStatusName level)
        {
            return (DocumentStatus & level) != 0;
        }

        public bool AutoEvalMode
        {
            get
            {
                return m_Supervisor.AutoEvalMode;
            }
            set
            {
                m_Supervisor.AutoEvalMode = value;
            }
        }

        public TimeoutModeName TimeoutMode
        {
            get
            {
                return m_Supervisor.TimeoutMode;
            }
            set
            {
                m_Supervisor.TimeoutMode = value;
            }
        }

        public bool Aborted
        {
            get
            {
                return m_Aborted;
            }
            set
            {
                m_Aborted = value;
            }
        }

        public bool AutoReset
        {
            get
            {
                return m_AutoReset;
            }
            set
            {
                m_AutoReset = value;
            }
        }

        public int AssertionsTested
        {
            get
            {
                return m_AssertionsTested;
            }
            set
            {
                m_AssertionsTested = value;
            }
        }

        public int AssertionsFailed
        {
            get
            {
                return m_AssertionsFailed;
            }
            set
            {
                m_AssertionsFailed = value;
            }
        }

        /// <summary>
        /// Derived rather than stored. Failures that come through AssertionFailed are counted both
        /// in tested and in failed, so subtracting leaves the passes.
        /// </summary>
        public int AssertionsPassed
        {
            get
            {
                return m_AssertionsTested - m_AssertionsFailed;
            }
        }

        public bool CheckUnboxedMode
        {
            get
            {
                return m_Supervisor.CheckUnboxedMode;
            }
            set
            {
                m_Supervisor.CheckUnboxedMode = value;
            }
        }

        /// <summary>
        /// Counts every command that got past the subset check, including commands that later fail
        /// during execution.
        /// </summary>
        public int CommandsExecuted
        {
            get
            {
                return m_CommandsAttempted;
            }
        }

        public int CommandsFailed
        {
            get
            {
                return m_CommandsFailed;
            }
        }

        public int CommandsSucceeded
        {
            get
            {
                return m_CommandsAttempted - m_CommandsFailed;
            }
        }

        /// <summary>
        /// Both kinds of failure must be zero for the script to pass.
        /// </summary>
        public bool Passed
        {
            get
            {
                return (CommandsFailed == 0 && AssertionsFailed == 0);
            }
        }

        public bool Failed
        {
            get
            {
                return !Passed;
            }
        }

        /// <summary>
        /// The value Execute returns: command failures plus assertion failures, where zero means a
        /// clean run.
        /// </summary>
        public int Failures
        {
            get
            {
                return m_CommandsFailed + m_AssertionsFailed;
            }
        }

        public VirtualDocument CurrentDocument
        {
            get
            {
                return m_Supervisor.CurrentDocument;
            }
        }

        public string DisabledKind
        {
            get
            {
                return m_DisabledKind;
            }
            set
            {
                m_DisabledKind = value;
            }
        }

        public string DisabledReason
        {
            get
            {
                return m_DisabledReason;
            }
            set
            {
                m_DisabledReason = value;
            }
        }

        public List<string> DisabledTags
        {
            get
            {
                return m_DisabledTags;
            }
            set
            {
                m_DisabledTags = value;
            }
        }

        /// <summary>
        /// The script counts as disabled as soon as any non-empty reason is set. A null reason also
        /// counts, because null differs from "".
        /// </summary>
        public bool Disabled
        {
            get
            {
                return m_DisabledReason != "";
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }

        public bool Hurried
        {
            get
            {
                return m_Hurried;
            }
            set
            {
                m_Hurried = value;
            }
        }

        public DisplayModeName DisplayMode
        {
            get
            {
                return m_Supervisor.DisplayMode;
            }
            set
            {
                m_Supervisor.DisplayMode = value;
            }
        }

        public double FuzzMode
        {
            get
            {
                return m_Supervisor.FuzzMode;
            }
            set
            {
                m_Supervisor.FuzzMode = value;
            }
        }

        public double NearMode
        {
            get
            {
                return m_Supervisor.NearMode;
            }
            set
            {
                m_Supervisor.NearMode = value;
            }
        }

        public string ShowAssertPredicate
        {
            get
            {
                return m_Supervisor.ShowAssertPredicate;
            }
            set
            {
                m_Supervisor.ShowAssertPredicate = value;
            }
        }

        public bool ShowLineNumbers
        {
            get
            {
                return m_Supervisor.ShowLineNumbers;
            }
            set
            {
                m_Supervisor.ShowLineNumbers = value;
            }
        }

        public ShowMatrixModeName ShowMatrixMode
        {
            get
            {
                return m_Supervisor.ShowMatrixMode;
            }
            set
            {
                m_Supervisor.ShowMatrixMode = value;
            }
        }

        public bool ShowExecutionTime
        {
            get
            {
                return m_Supervisor.ShowExecutionTime;
            }
            set
            {
                m_Supervisor.ShowExecutionTime = value;
            }
        }

        public ShowScalarModeName ShowScalarMode
        {
            get
            {
                return m_Supervisor.ShowScalarMode;
            }
            set
            {
                m_Supervisor.ShowScalarMode = value;
            }
        }

        public MatrixDirectionName MatrixDirection
        {
            get
            {
                return m_Supervisor.MatrixDirection;
            }
            set
            {
                m_Supervisor.MatrixDirection = value;
            }
        }

        public bool SpeedCalibrated
        {
            get
            {
                return m_Supervisor.SpeedCalibrated;
            }
            set
            {
                m_Supervisor.SpeedCalibrated = value;
            }
        }

        public double SpeedCalibration
        {
            get { return m_Supervisor.SpeedCalibration; }
            set { m_Supervisor.SpeedCalibration = value; }
        }

        public InputModeName InputMode
        {
            get
            {
                return m_Supervisor.InputMode;
            }
            set
            {
                m_Supervisor.InputMode = value;
            }
        }

        public int DefaultWait
        {
            get
            {
                return m_Supervisor.DefaultWait;
            }
            set
            {
                m_Supervisor.DefaultWait = value;
            }
        }

        public bool Interactive
        {
            get
            {
                return m_Interactive;
            }
            set
            {
                m_Interactive = value;
            }
        }

        /// <summary>
        /// Setting a section resets whether its heading was shown and marks sticky notes to be
        /// cleared after the next command. With verbose output the heading appears now; otherwise
        /// NoticeError shows it before the first error in the section.
        /// </summary>
        public string SectionName
        {
            get
            {
                return m_SectionName;
            }
            set
            {
                m_SectionName = value;
                m_SectionNameShown = false;
                m_StickyNotesDone = true;
                if (m_Supervisor.Verbose)
                {
                    ShowSectionName();
                }
            }
        }

        public VirtualEditor Supervisor
        {
            get
            {
                return m_Supervisor;
            }
        }

        /// <summary>
        /// Null when the supervisor is not a CommandKernel or has been unloaded. The request
        /// methods below dereference it.
        /// </summary>
        public CommandKernel Kernel
        {
            get
            {
                return m_Supervisor as CommandKernel;
            }
        }

        public static TestScript TryCreateMinimal()
        {
            return TryCreateMinimal(new CommandKernel());
        }

        public static TestScript TryCreateMinimal(CommandKernel kernel)
        {
            TestScript result = new TestScript(kernel);
            return result;
        }

        /// <summary>
        /// Returns null with a message instead of throwing. The message carries the full exception
        /// text only when the kernel is in debug mode, and is "No error." on success.
        /// </summary>
        public static TestScript TryCreateInteractively(out string error_message, CommandKernel kernel)
        {
            TestScript result = null;
            error_message = "No error.";
            try
            {
                result = new TestScript(kernel);
            }
            catch (Exception e)
            {
                error_message = String.Format("Interactively: " +
                    "Failed to create interactive script.\nReason:\n{0}",
                    ((VirtualEditor)kernel).DebugMode ? e.ToString() : e.Message);
            }
            return result;
        }

        /// <summary>
        /// Same pattern for a script file. A read failure inside the constructor ends up in
        /// error_message rather than propagating.
        /// </summary>
        public static TestScript TryCreateFromFile(out String error_message, CommandKernel kernel, string filename)
        {
            TestScript result = null;
            error_message = "No error.";
            try
            {
                result = new TestScript(kernel, filename);
            }
            catch (Exception e)
            {
                error_message = String.Format("{0}: " +
                    "Failed to parse file.\nReason:\n{1}",
                    filename,
                    ((VirtualEditor)kernel).DebugMode ? e.ToString() : e.Message);
            }
            return result;
        }

        public static TestScript TryCreateFromVirtualFile(out String error_message, 
            String text, String name)
        {
            return TryCreateFromVirtualFile(out error_message, new CommandKernel(), text, name);
        }

        /// <summary>
        /// The given text becomes the script contents and name becomes its file name, so no file is
        /// read. Parse errors surface in error_message.
        /// </summary>
        public static TestScript TryCreateFromVirtualFile(out String error_message, 
            CommandKernel kernel, String text, String name)
        {
            TestScript result = null;
            error_message = "No error.";

            try
            {
                result = new TestScript(kernel, name, text);
            }
            catch (Exception e)
            {
                error_message = String.Format("{0}: Failed to parse script commands." +
                    "\nReason:\n{1}", name, 
                    ((VirtualEditor)kernel).DebugMode ? e.ToString() : e.Message);
            }

            return result;
        }

        public TestScript(CommandKernel kernel, string filename) : this(kernel, filename, null)
        {
        }

        /// <summary>
        /// The kernel-only constructor runs first and sets interactive mode, which this constructor
        /// then switches off. With null text the file is read and passed through ExpandUnicode, and
        /// IO exceptions propagate to the caller.
        /// </summary>
        public TestScript(CommandKernel kernel, string filename, string text) : this(kernel)
        {
            m_FileName = filename;
            if (text == null)
            {
                text = FileUtils.ExpandUnicode(FileUtils.ReadExpanded(m_FileName));
            }
            m_FileContents = text;
            m_Interactive = false;
            m_DocumentStatus = DocumentStatusName.Unknown;
        }

        /// <summary>
        /// Interactive by default, and takes its level from the kernel.
        /// </summary>
        public TestScript(CommandKernel kernel)
        {
            m_Supervisor = kernel;
            m_Level = ((VirtualEditor)kernel).Level;
            m_Interactive = true;
        }

        /// <summary>
        /// Detaches the supervisor and, when asked, unloads the kernel too. Afterwards every member
        /// that forwards to the supervisor fails with NullReferenceException.
        /// </summary>
        public void Unload(bool bUnloadSupervisor) 
        {
            if (bUnloadSupervisor && Kernel != null) 
            {
                this.Kernel.Unload();
            }
            m_Supervisor = null;
        }

        public void Unload()
        {
            m_Supervisor = null;
        }

        /// <summary>
        /// Puts the run back to a fresh start: counters, the abort flag and saved commands are
        /// cleared, and pending document requests are dropped. The notes queues are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            m_AssertionsTested = 0;
            m_AssertionsFailed = 0;
            m_CommandsFailed = 0;
            m_CommandsAttempted = 0;
            m_Aborted = false;
            m_SavedCommands.Clear();
            this.m_Supervisor.CurrentDocument.DeleteAllRequests();
            // mc_CWD gets the current directory, joined with the script's own directory when there
            // is a file name. Example: cwd C:\run and script tests\a.txt give C:\run\tests, stored
            // as C:\\run\\tests with each backslash doubled.
            string cwd = System.IO.Directory.GetCurrentDirectory();
            if (m_FileName != null) 
            {
                cwd = System.IO.Path.Combine(cwd,
                    System.IO.Path.GetDirectoryName(m_FileName));
            }
            cwd = cwd.Replace("\\", "\\\\");
            this.m_Supervisor.CurrentDocument.SetVariable("mc_CWD", cwd);
            this.m_Supervisor.CurrentDocument.SetOption("strict_comparisons", false);
        }

        public void EnqueueRequest(CommandPair pair)
        {
            Kernel.EnqueueRequest(pair);
        }

        /// <summary>
        /// Drains the given queue in order, so the caller's queue is empty afterwards.
        /// </summary>
        public void EnqueueRequests(Queue<CommandPair> pairs)
        {
            while (pairs.Count > 0)
            {
                Kernel.EnqueueRequest(pairs.Dequeue());
            }
        }

        public void ProcessRequests()
        {
            Kernel.ProcessRequests();
        }

        /// <summary>
        /// Writes m_SavedCommands in order, one line each, and returns false instead of throwing on
        /// any exception. The queue itself is kept, so Save can be called again.
        /// </summary>
        public bool Save(string filename)
        {
            try
            {
                using (StreamWriter stream = new StreamWriter(filename))
                {
                    foreach (string command in m_SavedCommands)
                    {
                        stream.WriteLine(command);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// cursor is passed by reference so that the scanner can move it past what it read.
        /// </summary>
        public static Queue<string> GetCommand(String s, ref int cursor)
        {
            return LispUtils.scanExpressionLine(s, ref cursor);
        }

        /// <summary>
        /// A read-eval loop that ends only with DoneException, raised by an exit command or by the
        /// end of console input. Verbose output is forced on meanwhile. The previous setting is
        /// restored on every exit, including other exceptions, which propagate.
        /// </summary>
        void ExecuteInteractively()
        {
            bool old_verbose = m_Supervisor.Verbose;
            try
            {
                m_Supervisor.Verbose = true;
                Console.WriteLine(TestScript.AssemblyDescription);
                Console.WriteLine("Type 'help' for documentation.");
                while (true)
                {
                    string lines = GetSomeInputLines();
                    ExecuteLines(lines);
                }
            }
            catch (DoneException)
            {
                // This is OK.
            }
            finally
            {
                m_Supervisor.Verbose = old_verbose;
            }
        }

        /// <summary>
        /// Interactive scripts read from the console; others run the text loaded at construction.
        /// </summary>
        public int Execute()
        {
            if (m_AutoReset)
            {
                Reset();
            }

            if (m_Interactive)
            {
                ExecuteInteractively();
            }
            else
            {
                ExecuteLines(m_FileContents);
            }

            return Failures;
        }

        /// <summary>
        /// Used to find where a note's text ends.
        /// </summary>
        static char[] s_EndsOfLine = { '\r', '\n' };

        /// <summary>
        /// Moves pos to the next command start and returns true, or returns false when the text
        /// runs out. Comment lines are skipped and note lines are consumed into the queues.
        /// Example: for "## keep\nrun", f passes the second '#' (so the note is sticky), skips one
        /// space, and notes becomes "keep". A single '#' would queue "keep" as an ordinary note.
        /// </summary>
        private bool FindCommandStart(String lines, ref int pos)
        {
            while (LispUtils.findExpressionStart(lines, ref pos))
            {
                char ch = lines[pos];

                if (m_CommentChars.IndexOf(ch) >= 0)
                {
                    LispUtils.skipLine(lines, ref pos);
                }
                else if (m_NotesChars.IndexOf(ch) >= 0)
                {
                    char special_char = lines[pos];
                    int f = pos + 1;
                    bool sticky = false;

                    while (f < lines.Length)
                    {
                        char c = lines[f];
                        if (!c.Equals(special_char)) break;
                        sticky = true;
                        f++;
                    }

                    if (f < lines.Length)
                    {
                        if (lines[f].Equals(' '))
                        {
                            f++;
                        }
                    }
                    pos = f;
                    LispUtils.skipLine(lines, ref pos);
                    // When no line end follows (the last line of text), IndexOfAny returns -1, so
                    // the note runs to where skipLine left pos.
                    int g = lines.IndexOfAny(s_EndsOfLine, f);
                    if (g < f)
                    {
                        g = pos;
                    }
                    string notes = lines.Substring(f, g - f);

                    if (sticky)
                    {
                        // The first sticky line after a command discards the previous block.
                        // Consecutive sticky lines therefore form one block, which then carries
                        // over to later commands.
                        if (m_StickyNotesBroken)
                        {
                            m_StickyNotes.Clear();
                            m_StickyNotesBroken = false;
                        }
                        m_StickyNotes.Enqueue(notes);
                    }
                    else
                    {
                        m_NotesQueue.Enqueue(notes);
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs every command in lines, each in two stages. A failure in pre-processing (parse,
        /// subset check, echo and XML log, exit check) is counted and stops the rest of the text. A
        /// failure in execution is counted and reported, but the loop continues.
        /// NotRequiredException, DisabledException and an exit outside interactive mode leave the
        /// method.
        /// </summary>
        public void ExecuteLines(String lines)
        {
            string reason;
            int pos = 0;
            m_CommandCharPos = 0;
            while (FindCommandStart(lines, ref pos))
            {
                // Saved before parsing moves pos, so error reports point at the command's first
                // line.
                m_CommandCharPos = pos;
                bool failed = false;
                LispUtils.LinePartition partition = null;
                string command = null;
                Queue<String> segments = null;
                try
                {
                    partition = LispUtils.partitionExpressionLine(lines, ref pos, true);

                    // A blank or empty expression jumps straight to the per-command note cleanup.
                    if (partition == null || partition.Count == 0) goto success;

                    command = partition.PeekSegment();

                    // Inside an assertion group with a subset, any other command is a
                    // pre-processing error and stops the remaining lines.
                    if (m_CommandSubset.Length > 0 && !Misc.StringUtils.ContainsString(command, m_CommandSubset))
                    {
                        throw new Exception(string.Format("Found {0} where {1} was expected.",
                            command, String.Join(" or ", m_CommandSubset)));
                    }

                    // Script mode echoes every command except section and document, and logs it to
                    // the XML report when there is one.
                    if (!this.m_Interactive && command != "section" && command != "document")
                    {
                        string s = partition.JoinedText();
                        m_Supervisor.ShowInfo(s);

                        if (m_Supervisor.m_XmlDocument != null)
                        {
                            System.Xml.XPath.XPathNavigator nav = 
                                this.m_Supervisor.m_XmlDocument.CreateNavigator();

                            nav.MoveToRoot();
                            // Finds the test element, then the last section after it (creating one
                            // if there is none), and appends a command element to that section.
                            // The empty loops reach the last match because MoveToFollowing leaves
                            // the navigator in place when it fails.
                            nav.MoveToFollowing(VirtualEditor.s_xmlTest, "");

                            if (!nav.MoveToFollowing(VirtualEditor.s_xmlSection, ""))
                            {
                                nav.AppendChildElement("", VirtualEditor.s_xmlSection, "", "");
                            }

                            do
                            {
                            } while (nav.MoveToFollowing(VirtualEditor.s_xmlSection, ""));

                            nav.AppendChildElement("", VirtualEditor.s_xmlCommand, "", "");

                            // The new command is the last command element in document order, so
                            // the loop stops on it before the input attribute is set.
                            do
                            {
                            } while (nav.MoveToFollowing(VirtualEditor.s_xmlCommand, ""));

                            nav.CreateAttribute("", VirtualEditor.s_xmlInput, "", s);

                            StringBuilder sb = new StringBuilder();

                            // Sticky notes become a comment child tagged sticky. The implicit
                            // attribute is yes when the notes were carried over from earlier
                            // commands rather than written just before this one.
                            if (m_StickyNotes.Count > 0)
                            {
                                foreach (string str in m_StickyNotes)
                                {
                                    if (sb.Length > 0) sb.Append('\n');
                                    sb.Append(str);
                                }

                                nav.AppendChildElement("", VirtualEditor.s_xmlComment, "", sb.ToString());
                                nav.MoveToChild(VirtualEditor.s_xmlComment, "");
                                nav.CreateAttribute("", VirtualEditor.s_xmlKind, "", VirtualEditor.s_xmlSticky);
                                nav.CreateAttribute("", VirtualEditor.s_xmlImplicit, "", this.m_StickyNotesBroken ?
                                    VirtualEditor.s_xmlYes : VirtualEditor.s_xmlNo);

                                nav.MoveToParent();
                            }

                            // Ordinary notes become a second comment child. The navigator walks to
                            // the last comment, the one just appended, to tag it normal.
                            if (m_NotesQueue.Count > 0)
                            {
                                sb.Length = 0;

                                foreach (string str in m_NotesQueue)
                                {
                                    if (sb.Length > 0) sb.Append('\n');
                                    sb.Append(str);
                                }

                                nav.AppendChildElement("", VirtualEditor.s_xmlComment, "", sb.ToString());
                                nav.MoveToChild(VirtualEditor.s_xmlComment, "");
                                do
                                {
                                } while (nav.MoveToFollowing(VirtualEditor.s_xmlComment, ""));

                                nav.CreateAttribute("", VirtualEditor.s_xmlKind, "", VirtualEditor.s_xmlNormal);
                            }
                        }
                    }

                    // Counted before any argument handling, so commands that fail later are still
                    // included in CommandsExecuted.
                    m_CommandsAttempted++;
                    // Removes the command name, leaving only the arguments in segments.
                    partition.TakeSegment();
                    segments = partition.Segments();
                    Dbg("segments.Count = {0}, pos = {1}", segments.Count, pos);

                    // Done throws DoneException, which the handler just below deals with.
                    if (CommandUtils.IsExitRequest(command))
                    {
                        Done();
                    }

                    if (TestScript.s_Debug)
                    {
                        int n = 0;
                        Dbg("Command = {0}", command);
                        foreach (string s in segments)
                        {
                            Dbg(" Arg {0} = {1}", n++, s);
                        }
                    }
                }
                catch (DoneException e)
                {
                    // At the console, exit propagates to ExecuteInteractively's loop. In a script
                    // it becomes an ordinary exception that leaves ExecuteLines, because sibling
                    // catch clauses do not catch it.
                    if (m_Interactive) 
                    {
                        throw e; // We all know exit is legal in interactive mode.
                    }
                    else 
                    {
                        throw new Exception("Exit command attempted from within a script.");
                    }
                }
                catch (System.Exception e)
                {
                    // Any other pre-processing error is counted as a failed command, and after
                    // reporting it the loop stops.
                    m_CommandsFailed++;
                    this.NoticeError(this.CurrentLineNumber, "Error (during pre-processing): {0}", e);
                    failed = true;
                }
                if (!failed)
                {
                    try
                    {
                        // Queue command for saving to disk.
                        // Command args with spaces must be saved in Lisp form.

                        string[] arguments = ToCommandArguments(segments);
                        // Arguments are unquoted before the command object is built, while
                        // partition keeps the original text.
                        EngineCommand cmd = new EngineCommand(this, command, arguments, partition);

                        command = cmd.CanonicalizeCommand(command);

                        this.m_CommandsToSave.Clear();

                        string argsString = partition.JoinedTextFrom(0);

                        // Example: a command canonicalized to "eval" with argument text "(+ 1 2)"
                        // is saved as "eval (+ 1 2)".
                        string toBeSaved = String.Format("{0} {1}", command, argsString);
                        this.m_CommandsToSave.Enqueue(toBeSaved);

                        // With unboxed checking on, a suspicious literal fails the command before
                        // it runs, as a command failure.
                        if (this.m_Supervisor.CheckUnboxedMode && 
                            EngineUtils.IsSuspiciousLiteral(toBeSaved, out reason))
                        {
                            throw new RequestFailure(reason);
                        }

                        cmd.ExecuteCommand();

                        // If successful, store command for possible saving,
                        // and preserve any notes that preceded it.
                        if (this.m_CommandsToSave.Count > 0)
                        {
                            // Notes are written back with the first note character: ordinary ones
                            // as "# text" and sticky ones doubled as "## text", so a saved file
                            // re-creates them.
                            char ch = m_NotesChars[0];
                            if (m_StickyNotes.Count > 0 && !m_StickyNotesSaved)
                            {
                                foreach (string note in m_StickyNotes)
                                {
                                    m_SavedCommands.Enqueue(String.Format("{0}{0} {1}", ch, note));
                                }
                                m_StickyNotesSaved = true;
                            }

                            if (m_NotesQueue.Count > 0)
                            {
                                while (m_NotesQueue.Count > 0)
                                {
                                    m_SavedCommands.Enqueue(String.Format("{0} {1}", ch, m_NotesQueue.Dequeue()));
                                }
                            }
                        }
                        // Whatever ExecuteCommand left in m_CommandsToSave follows the notes in
                        // the saved output.
                        foreach (string str in m_CommandsToSave)
                        {
                            m_SavedCommands.Enqueue(str);
                        }


                    }
                    catch (NotRequiredException e)
                    {
                        // These two leave ExecuteLines untouched, so callers can treat the whole
                        // script as not required or disabled.
                        throw e;
                    }
                    catch (DisabledException e)
                    {
                        throw e;
                    }
                    catch (AssertionFailure e)
                    {
                        // Counted as an assertion failure, not a command failure. Hints attached
                        // to the exception are announced once and marked seen, and any error while
                        // announcing them is ignored.
                        m_AssertionsFailed++;
                        this.NoticeError(this.CurrentLineNumber,
                            "Error: {0}", e);
                        try
                        {
                            if (e.HintsWaiting)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendLine(" Debugging Info:");
                                foreach (string s in e.Hints)
                                {
                                    sb.AppendFormat("  - {0}\n", s);
                                }
                                this.Supervisor.Announce(sb.ToString());
                                e.HintsSeen = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (RequestFailure e)
                    {
                        // Request failures, including suspicious literals, count as command
                        // failures, and the loop continues.
                        m_CommandsFailed++;
                        this.NoticeError(this.CurrentLineNumber,
                            "Error: {0}", e);
                    }
                    catch (Exception e)
                    {
                        m_CommandsFailed++;
                        this.NoticeError(this.CurrentLineNumber,
                            "Unexpected Error: {0}", e);
                    }
                }
                // Only a pre-processing failure arrives here with failed set. It ends the method
                // and skips the symbolic reset below.
                if (failed) goto failure;
            // After each command, or after an empty expression, ordinary notes are dropped
            // (NoticeError may already have shown and removed them) and sticky notes become
            // carry-over. A section change clears the sticky block at this point.
            success:
                this.m_NotesQueue.Clear();
                m_StickyNotesBroken = true;
                if (m_StickyNotesDone)
                {
                    m_StickyNotes.Clear();
                    m_StickyNotesDone = false;
                }
                continue;
            failure:
                return;
            }
            // After a script run ends without a pre-processing failure, symbolic assumptions in
            // the document are reset when the kernel setting asks for it, waiting up to 1000 for
            // the request.
            if (!this.Interactive && CommandKernel.ResetSymbolicAssumptionsAfterScript)
            {
                this.CurrentDocument.StartRequest(
                    "(eval (symeval (symbolic () (reset_symbolic_assumptions))))");
                this.CurrentDocument.WaitUpToDateWithTimeout(1000);
            }
        }

        /// <summary>
        /// Zero means no line is known, either in interactive mode or with line numbers turned off.
        /// </summary>
        public int CurrentLineNumber
        {
            get
            {
                return ShowLineNumbers ?
                    (this.m_Interactive ? 0 : ToLineNumber(ref this.m_FileContents, this.m_CommandCharPos))
                    : 0;
            }
        }

        /// <summary>
        /// Counts line breaks before charPos, treating \r\n, a lone \r and a lone \n each as one
        /// break, then adds one for a 1-based result. Example: "a\r\nb" with charPos 3 counts the
        /// \r\n once and returns 2.
        /// </summary>
        private int ToLineNumber(ref string lines, int charPos)
        {
            int limit = Math.Max(0, Math.Min(lines.Length, charPos));
            int count = 0;
            for (int n = 0; n < charPos; n++)
            {
                char c = lines[n];
                switch (c)
                {
                    case '\n':
                        count++;
                        break;
                    case '\r':
                        count++;
                        if (n + 1 < charPos &&
                            lines[n + 1] == '\n')
                        {
                            n++;
                        }
                        break;
                }
            }
            count++; // Adjust for zero offset.
            return count;
        }

        /// <summary>
        /// Unquotes each segment into a new array, keeping queue order.
        /// </summary>
        private string[] ToCommandArguments(Queue<string> strings)
        {
            string[] result = new string[strings.Count];
            int n = 0;
            foreach (string str in strings)
            {
                string s = Misc.StringUtils.StringUnquote(str);
                Dbg("Command arg {0} = {1}", n, s);
                result[n] = s;
                n++;
            }
            return result;
        }

        public void ClearCommandsToSave()
        {
            m_CommandsToSave.Clear();
        }

        /// <summary>
        /// Only interactive sessions record extra text this way. The text is contracted, echoed and
        /// queued into the current command's save record.
        /// </summary>
        public void QueueToSave(string command)
        {
            if (this.m_Interactive)
            {
                string c = FileUtils.ContractUnicode(command);
                m_Supervisor.ShowLineInteractively(c);
                m_CommandsToSave.Enqueue(c);
            }
        }

        public string ToLabelsMappingString(object obj)
        {
            return m_Supervisor.ToLabelsMappingString(obj);
        }

        public string ToExecutionTimeString(object obj, double calibration)
        {
            return m_Supervisor.ToExecutionTimeString(obj, calibration);
        }

        public string ToDisplayString(object obj)
        {
            return m_Supervisor.ToDisplayString(obj);
        }

        public string ToDisplayString(object obj, DisplayModeName mode)
        {
            return m_Supervisor.ToDisplayString(obj, mode);
        }

        /// <summary>
        /// Shows the heading at most once per section. A null section shows nothing.
        /// </summary>
        private void ShowSectionName()
        {
            if (!m_SectionNameShown && m_SectionName != null)
            {
                m_Supervisor.ShowHeading(3, String.Format(m_SectionName));
                m_SectionNameShown = true;
            }
        }

        private void ShowStickyNotes()
        {
            if (m_StickyNotes.Count > 0)
            {
                foreach (string s in m_StickyNotes)
                {
                    m_Supervisor.ShowError("{0}{0} {1}", m_NotesChars[0], s);
                }
            }
        }

        /// <summary>
        /// Dequeues as it shows, so notes shown alongside an error are not saved later.
        /// </summary>
        private void ShowEphemeralNotes()
        {
            if (m_NotesQueue.Count > 0)
            {
                while (m_NotesQueue.Count > 0)
                {
                    m_Supervisor.ShowError("{0} {1}", m_NotesChars[0], m_NotesQueue.Dequeue());
                }
            }
        }

        /// <summary>
        /// Reports an error with its context. It shows the section heading and sticky notes (only
        /// when not verbose, since verbose output already showed the heading), then ordinary notes,
        /// then the message at error alert level. The caller's alert level is restored at the end.
        /// </summary>
        private void NoticeError(Int32 line_number, String str)
        {
            AlertLevelName saved_alval = m_Supervisor.AlertLevel;
            m_Supervisor.AlertLevel = AlertLevelName.Announce;
            if (!m_Supervisor.Verbose)
            {
                ShowSectionName();
                ShowStickyNotes();
            }
            ShowEphemeralNotes();
            m_Supervisor.AlertLevel = AlertLevelName.Error;
            m_Supervisor.ShowError(str);

            if (m_Supervisor.m_XmlDocument != null)
            {
                System.Xml.XPath.XPathNavigator nav = m_Supervisor.m_XmlDocument.CreateNavigator();
                bool bExists = false;
                // Walks to the last command element. If there is none, the error goes under the
                // first child of the root instead.
                while (nav.MoveToFollowing(VirtualEditor.s_xmlCommand, ""))
                {
                    bExists = true;
                }
                if (!bExists)
                {
                    nav.MoveToFirstChild();
                }
                nav.AppendChildElement("", VirtualEditor.s_xmlError, "", str);
            }

            // Only a positive line number is announced, since zero means unknown.
            if (m_Supervisor.ShowLineNumbers && line_number > 0) 
            {
                m_Supervisor.Announce(" Line number = {0}", line_number);
            }

            m_Supervisor.AlertLevel = saved_alval;
        }

        private void NoticeError(String fmt)
        {
            NoticeError(0, fmt);
        }

        private void NoticeError(String fmt, params object[] objs)
        {
            NoticeError(String.Format(fmt, objs));
        }

        private void NoticeError(int line_number, String fmt, params object[] objs)
        {
            NoticeError(line_number, String.Format(fmt, objs));
        }

        /// <summary>
        /// DoneException is the only way out of the interactive loop.
        /// </summary>
        private void Done()
        {
            throw new DoneException();
        }

        private string GetSomeInputLines()
        {
            m_Supervisor.ShowStringInteractively(">");
            StringBuilder sb = new StringBuilder();
            // An empty first line returns empty input at once; a line ending in a backslash
            // continues on the next console line. The end of console input ends the session, as
            // quit does.
            string line = Console.ReadLine();
            if (line == null) Done();
            sb.Append(line);
            if (sb.Length == 0)
            {
                return "";
            }
            // Each trailing backslash is removed and the next console line is appended directly,
            // with no separator.
            while (sb.Length > 0 && sb[sb.Length - 1].Equals('\\'))
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(Console.ReadLine());
            }
            return DoPreprocessing(FileUtils.ExpandUnicode(sb.ToString()));
        }

        /// <summary>
        /// A line "#include name" is replaced by that file's contents, with the name trimmed and
        /// unquoted. Any other text, including other '#' lines, passes through unchanged. Errors
        /// are shown and yield empty input.
        /// </summary>
        private string DoPreprocessing(string text)
        {
            if (text.StartsWith("#"))
            {
                try
                {
                    int n = text.IndexOfAny(Misc.StringUtils.Whitespace);
                    if (n < 0)
                    {
                        n = text.Length;
                    }
                    string token = text.Substring(0, n);
                    const string INCLUDE = "#include";
                    if (token == INCLUDE)
                    {
                        string filename = text.Substring(n).Trim();
                        if (filename.Length == 0)
                        {
                            throw new Exception("Missing filename.");
                        }
                        filename = Misc.StringUtils.StringUnquote(filename);
                        return FileUtils.ReadExpanded(filename);
                    }
                }
                catch (Exception e)
                {
                    m_Supervisor.ShowError("Sorry: {0}", e.Message);
                    return "";
                }
            }
            return text;
        }

        /// <summary>
        /// Static, so it is shared by every script. It switches Dbg output to the console on or
        /// off.
        /// </summary>
        static bool s_Debug = false;

        public static bool Debug
        {
            get
            {
                return s_Debug;
            }
            set
            {
                s_Debug = value;
            }
        }

        private static void Dbg(string str)
        {
            if (s_Debug)
            {
                System.Console.WriteLine(str);
            }
        }

        private static void Dbg(string fmt, object obj0)
        {
            Dbg(String.Format(fmt, obj0));
        }

        private static void Dbg(string fmt, Object obj0, Object obj1)
        {
            Dbg(String.Format(fmt, obj0, obj1));
        }

        private static void Dbg(string fmt, Object obj0, Object obj1, Object obj2)
        {
            Dbg(String.Format(fmt, obj0, obj1, obj2));
        }


        static string s_AssemblyCopyright = null;
        static string s_AssemblyDescription = null;

        static TestScript()
        {
            object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(false);
            foreach (object o in attributes)
            {
                if (o is AssemblyCopyrightAttribute)
                {
                    s_AssemblyCopyright = ((AssemblyCopyrightAttribute)o).Copyright;
                }
                else if (o is AssemblyDescriptionAttribute)
                {
                    s_AssemblyDescription = ((AssemblyDescriptionAttribute)o).Description;
                }
            }
        }
        
        public static string AssemblyCopyright
        {
            get
            {
                return s_AssemblyCopyright;
            }
        }

        public static string AssemblyDescription
        {
            get
            {
                return s_AssemblyDescription;
            }
        }
    }
}
