/*
 * Tallies test results and prints per-script and final summaries. ExecuteAndSummarize runs one
 * script and catches the exceptions that mark it disabled, hurried or aborted. ShowScriptSummary
 * then prints that script's result and adds its counts to three sets of tallies: overall totals,
 * the required subset, and a CategorizedStatistics bucket keyed by the script's document status.
 * ShowFinalSummary later derives success and optional figures from these totals by subtraction.
 * ResultCode turns the required failures and the crash flag into the exit code. NoticeCrash and
 * NoticeScriptCreationFailures record failures that did not come from a summarized script.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Engine.Command;

namespace Engine.Test
{
    /// <summary>
    /// Counts for one document status. The Required flag sorts the whole bucket: Required getters
    /// return the counts when it is set and 0 otherwise, and Optional getters do the reverse.
    /// Summing Required values over all buckets therefore gives only required counts.
    /// </summary>
    public class CategorizedStatistics
    {
        String m_Name;
        bool m_Required;

        int m_ScriptsRun = 0;
        int m_ScriptsFailed = 0;
        int m_AssertionsTested = 0;
        int m_AssertionsFailed = 0;
        int m_CommandsExecuted = 0;
        int m_CommandsFailed = 0;

        public CategorizedStatistics(String categoryName, bool required)
        {
            m_Name = categoryName;
            m_Required = required;
        }

        public String Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public bool Required
        {
            get
            {
                return m_Required;
            }
            set
            {
                m_Required = value;
            }
        }

        /// <summary>
        /// Adds another bucket's raw counts field by field. This bucket keeps its own Name and
        /// Required flag, so figures added from an optional bucket count as required here if this
        /// one is required.
        /// </summary>
        public void Add(CategorizedStatistics stats)
        {
            ScriptsRun += stats.ScriptsRun;
            ScriptsFailed += stats.ScriptsFailed;
            AssertionsTested += stats.AssertionsTested;   
            AssertionsFailed += stats.AssertionsFailed;
            CommandsExecuted += stats.CommandsExecuted;
            CommandsFailed += stats.CommandsFailed;
        }

        public int ScriptsRun
        {
            get
            {
                return m_ScriptsRun;
            }
            set
            {
                m_ScriptsRun = value;
            }
        }

        public int ScriptsFailed
        {
            get
            {
                return m_ScriptsFailed;
            }
            set
            {
                m_ScriptsFailed = value;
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

        public int CommandsExecuted
        {
            get
            {
                return m_CommandsExecuted;
            }
            set
            {
                m_CommandsExecuted = value;
            }
        }

        public int CommandsFailed
        {
            get
            {
                return m_CommandsFailed;
            }
            set
            {
                m_CommandsFailed = value;
            }
        }

        public int RequiredScriptsRun
        {
            get
            {
                if (!m_Required) return 0;
                return m_ScriptsRun;
            }
        }
        public int RequiredScriptsFailed
        {
            get
            {
                if (!m_Required) return 0;
                return m_ScriptsFailed;
            }
        }
        public int RequiredAssertionsTested
        {
            get
            {
                if (!m_Required) return 0;
                return m_AssertionsTested;
            }
        }
        public int RequiredAssertionsFailed
        {
            get
            {
                if (!m_Required) return 0;
                return m_AssertionsFailed;
            }
        }
        public int RequiredCommandsExecuted
        {
            get
            {
                if (!m_Required) return 0;
                return m_CommandsExecuted;
            }
        }
        public int RequiredCommandsFailed
        {
            get
            {
                if (!m_Required) return 0;
                return m_CommandsFailed;
            }
        }


        public int OptionalScriptsRun
        {
            get
            {
                if (m_Required) return 0;
                return m_ScriptsRun;
            }
        }
        public int OptionalScriptsFailed
        {
            get
            {
                if (m_Required) return 0;
                return m_ScriptsFailed;
            }
        }
        public int OptionalAssertionsTested
        {
            get
            {
                if (m_Required) return 0;
                return m_AssertionsTested;
            }
        }
        public int OptionalAssertionsFailed
        {
            get
            {
                if (m_Required) return 0;
                return m_AssertionsFailed;
            }
        }
        public int OptionalCommandsExecuted
        {
            get
            {
                if (m_Required) return 0;
                return m_CommandsExecuted;
            }
        }
        public int OptionalCommandsFailed
        {
            get
            {
                if (m_Required) return 0;
                return m_CommandsFailed;
            }
        }

        /// <summary>
        /// Run minus failed, e.g. 7 run with 2 failed gives 5. ShowScriptSummary checks per script
        /// that failures never exceed totals before adding them.
        /// </summary>
        public int ScriptsPassed
        {
            get
            {
                return ScriptsRun - ScriptsFailed;
            }
        }
        public int AssertionsPassed
        {
            get
            {
                return AssertionsTested - AssertionsFailed;
            }
        }
        public int CommandsPassed
        {
            get
            {
                return CommandsExecuted - CommandsFailed;
            }
        }

        /// <summary>
        /// For an optional bucket both terms are 0, so this gives 0; the Optional versions below
        /// mirror this.
        /// </summary>
        public int RequiredScriptsPassed
        {
            get
            {
                return RequiredScriptsRun - RequiredScriptsFailed;
            }
        }
        public int RequiredAssertionsPassed
        {
            get
            {
                return RequiredAssertionsTested - RequiredAssertionsFailed;
            }
        }
        public int RequiredCommandsPassed
        {
            get
            {
                return RequiredCommandsExecuted - RequiredCommandsFailed;
            }
        }

        public int OptionalScriptsPassed
        {
            get
            {
                return OptionalScriptsRun - OptionalScriptsFailed;
            }
        }
        public int OptionalAssertionsPassed
        {
            get
            {
                return OptionalAssertionsTested - OptionalAssertionsFailed;
            }
        }
        public int OptionalCommandsPassed
        {
            get
            {
                return OptionalCommandsExecuted - OptionalCommandsFailed;
            }
        }
    }

    public class Statistics
    {
        /// <summary>
        /// One bucket per document status, created on first use.
        /// </summary>
        private Dictionary<DocumentStatusName, CategorizedStatistics> m_CategoryData = new Dictionary<DocumentStatusName, CategorizedStatistics>();

        /// <summary>
        /// Returns the existing bucket for the status. If none exists, it creates one named after
        /// the enum member only when create is true, and otherwise returns null. The required flag
        /// applies only at creation: a later call with a different flag gets the existing bucket
        /// unchanged.
        /// </summary>
        public CategorizedStatistics GetStats(DocumentStatusName status, bool required, bool create)
        {
            CategorizedStatistics stat = m_CategoryData.ContainsKey(status) ? m_CategoryData[status] : null;
            if (stat == null)
            {
                if (create)
                {
                    stat = new CategorizedStatistics(Enum.GetName(typeof(DocumentStatusName), status), required);
                    m_CategoryData[status] = stat;
                }
            }
            return stat;
        }

        /// <summary>
        /// Lookup only; returns null for a status no script has had.
        /// </summary>
        public CategorizedStatistics GetStats(DocumentStatusName status)
        {
            return GetStats(status, false, false);
        }
        /// <summary>
        /// Always creates the bucket if missing, using the script's document status.
        /// </summary>
        public CategorizedStatistics GetStats(TestScript script, bool required)
        {
            return GetStats(script.DocumentStatus, required, true);
        }

        /// <summary>
        /// Totals over every summarized script, plus each script-creation failure as one run and
        /// failed script.
        /// </summary>
        private int totalScriptsRun;
        private int totalScriptsFailed;
        private int totalAssertionsTested;
        private int totalAssertionsFailed;
        private int totalCommandsExecuted;
        private int totalCommandsFailed;

        /// <summary>
        /// The subset from scripts treated as required after the disabled-script downgrade;
        /// ResultCode reads only these failure counts.
        /// </summary>
        private int requiredScriptsRun;
        private int requiredScriptsFailed;
        private int requiredAssertionsTested;
        private int requiredAssertionsFailed;
        private int requiredCommandsExecuted;
        private int requiredCommandsFailed;

        private bool m_Crashed;
        private bool m_HurryingSeen;

        /// <summary>
        /// File names of failed scripts, listed in the final summary.
        /// </summary>
        private List<String> optionalProblemScriptNames = new List<String>();
        private List<String> requiredProblemScriptNames = new List<String>();
        private List<TestScript> m_TestScripts = new List<TestScript>();

        public int MaxItems
        {
            get { return totalCommandsExecuted; }
        }

        public bool Crashed
        {
            get { return m_Crashed; }
        }
        public bool HurryingSeen
        {
            get { return m_HurryingSeen; }
        }
        /// <summary>
        /// Besides setting the flag, counts one required command failure, so ResultCode becomes 1
        /// through either condition.
        /// </summary>
        public void NoticeCrash()
        {
            requiredCommandsFailed++;
            m_Crashed = true;
        }

        public List<TestScript> TestScripts
        {
            get { return m_TestScripts; }
        }

        /// <summary>
        /// Each message counts as one run and failed script in the totals only. Required counts are
        /// untouched, so these alone do not change ResultCode.
        /// </summary>
        public void NoticeScriptCreationFailures(Queue<String> creationFailureMessages, TextWriter console)
        {
            foreach (String message in creationFailureMessages)
            {
                DrawSeparator(console);
                console.WriteLine("{0}\nUNABLE TO PROPERLY PROCESS THIS SCRIPT", message);
                totalScriptsRun++;
                totalScriptsFailed++;
            }
        }

        public int ResultCode
        {
            get
            {
                // Example: no required failures and no crash gives 0 even if optional scripts
                // failed; one failed required assertion gives 1.
                return (requiredCommandsFailed == 0 && requiredAssertionsFailed == 0 && requiredScriptsFailed == 0 && !Crashed) ? 0 : 1;
            }
        }

        /// <summary>
        /// Acts only when OverviewSubdirs is set. It copies the script under OverviewPath and
        /// creates the target directory if needed. File.Copy is called without overwrite, so an
        /// existing copy makes it throw; ExecuteAndSummarize catches and prints that. Returns
        /// whether a copy was made.
        /// </summary>
        public bool MaybeWriteCopy(TestScript script)
        {
            if(CommandKernel.OverviewSubdirs)
            {
                string filename = script.FileName;
                string copyName = CommandKernel.ToCopyFilename(filename);
                copyName = Path.Combine(CommandKernel.OverviewPath, copyName);
                string copyDirectory = Path.GetDirectoryName(copyName);
                if(!Directory.Exists(copyDirectory))
                {
                    Directory.CreateDirectory(copyDirectory);
                }
                if(VirtualEditor.DefaultDebugMode)
                {
                   script.Kernel.Announce("Copying {0} to {1}",filename,copyName);
                }
                File.Copy(filename,copyName,false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order: record the script, copy it, print the header, execute, then summarize. A null
        /// file name skips the copy and header, but the script still runs and is counted.
        /// </summary>
        public void ExecuteAndSummarize(TestScript script, CommandKernel kernel, TextWriter console)
        {
            m_TestScripts.Add(script);
            String filename = script.FileName;
            if (filename != null)
            {
                try
                {
                    MaybeWriteCopy(script);
                }catch(Exception e){
                    console.WriteLine("ERROR copying file {0}:\n{1}", filename, e);
                }
                DrawSeparator(console);
                console.WriteLine("{0}: Performing tests...", filename);
            }
            try
            {
                script.Execute();
            }catch(DisabledException ex){
                console.WriteLine("{0}: Skipping specially-disabled script because {1}", filename, ex.Message);
            }catch(NotRequiredException){
                console.WriteLine("{0}: Skipping optional tests to save time.", filename);
                // Optional tests skipped to save time mark the script as hurried.
                script.Hurried = true;
            }catch(Exception x){
                console.WriteLine("Uncaught error in script {0}:\n{1}", filename, x);
                // Any other error marks the script aborted, which counts it as failed even with no
                // failed commands or assertions.
                script.Aborted = true;
            }
            // Thrown after execution but before summarizing, so this script's counts are never
            // tallied. Main's general catch then records a crash.
            if(script.SimulateMcengtestBug)
            {
                throw new Exception("SIMULATED MCENGTEST BUG");
            }
            ShowScriptSummary(kernel, script, console);
        }

        public void ShowScriptSummary(CommandKernel kernel, TestScript script, TextWriter console)
        {
            String filename = script.FileName;
            int nAssertionsTested = script.AssertionsTested;
            int nAssertionsFailed = script.AssertionsFailed;
            int nCommandsExecuted = script.CommandsExecuted;
            int nCommandsFailed = script.CommandsFailed;

            // These checks run before any tallying, so each passed count derived later stays
            // non-negative.
            if (nAssertionsFailed > nAssertionsTested)
            {
                throw new Exception(String.Format("Internal consistency error.  nAssertionsFailed={0} nAssertionsTested={1}",
                    nAssertionsFailed, nAssertionsTested));
            }
            if (nCommandsFailed > nCommandsExecuted)
            {
                throw new Exception(String.Format("Internal consistency error.  nCommandsFailed={0} nCommandsExecuted={1}",
                    nCommandsFailed, nCommandsExecuted));
            }
            bool scriptRequired = script.Required;

            // A required script that is disabled is counted as optional when the disabled action
            // is Optional; every tally below uses the adjusted flag.
            if(scriptRequired && script.Disabled && CommandKernel.DisabledScriptAction==IgnorableActionName.Optional)
            {
                scriptRequired = false;
                kernel.Announce("\nNOTE: Script was marked Required ({0}) but will be treated as\n Optional because it is disabled and the DisabledAction is 'Optional'.",script.DocumentStatus);
            }

            if (kernel.Verbose)
            {
                console.WriteLine("Document status was {0} ({1})", script.DocumentStatus, scriptRequired ? "REQUIRED" : "OPTIONAL");
            }

            if (filename != null)
            {
                // Example: 10 commands executed with 2 failed prints "8 of 10".
                int nCommandsSuccessful = nCommandsExecuted - nCommandsFailed;
                int nAssertionsSuccessful = nAssertionsTested - nAssertionsFailed;
                console.WriteLine();
                // An aborted script counts as failed even with no failed commands or assertions.
                if (nAssertionsFailed == 0 && nCommandsFailed == 0 && !script.Aborted)
                {
                    console.WriteLine("{0}: PASSED", filename);
                }
                else if(scriptRequired)
                {
                    console.WriteLine("{0}: Some required tests FAILED.",filename);
                }else{
                    console.WriteLine("{0}: Some optional tests failed.",filename);
                }
                console.WriteLine(" Commands:   {0} of {1} ({2}) succeeded.", nCommandsSuccessful, nCommandsExecuted, CommandUtils.percentage(nCommandsSuccessful, nCommandsExecuted));
                console.WriteLine(" Assertions: {0} of {1} ({2}) succeeded.", nAssertionsSuccessful, nAssertionsTested, CommandUtils.percentage(nAssertionsSuccessful, nAssertionsTested));
            }

            // Same rule as the PASSED line above: any failed command or assertion, or an abort,
            // fails the script.
            bool scriptFailed = nAssertionsFailed > 0 || nCommandsFailed > 0 || script.Aborted;
            totalScriptsRun++;
            totalScriptsFailed += scriptFailed ? 1:0;
            totalAssertionsTested += nAssertionsTested;
            totalAssertionsFailed += nAssertionsFailed;
            totalCommandsExecuted += nCommandsExecuted;
            totalCommandsFailed += nCommandsFailed;
            // Creates the status bucket with this script's required flag if it is new; an existing
            // bucket keeps its flag.
            CategorizedStatistics bucket = GetStats(script, scriptRequired);
            bucket.ScriptsRun += 1;
            bucket.ScriptsFailed += scriptFailed ? 1:0;
            bucket.AssertionsTested += nAssertionsTested;
            bucket.AssertionsFailed += nAssertionsFailed;
            bucket.CommandsExecuted += nCommandsExecuted;
            bucket.CommandsFailed += nCommandsFailed;
            // Only scripts still treated as required feed the counts that decide ResultCode.
            if(scriptRequired)
            {
                requiredScriptsRun++;
                requiredScriptsFailed += scriptFailed?1:0;
                requiredAssertionsTested += nAssertionsTested;
                requiredAssertionsFailed += nAssertionsFailed;
                requiredCommandsExecuted += nCommandsExecuted;
                requiredCommandsFailed += nCommandsFailed;
            }
            if(scriptFailed)
            {
              if(script.Required)
              {
                  requiredProblemScriptNames.Add(filename);
              }else{
                  optionalProblemScriptNames.Add(filename);
              }
            }
        }

        /// <summary>
        /// The optional figures are derived as totals minus required, and the variables named
        /// requiredOptional hold the optional counts. Example: 5 scripts with 1 failed, 3 of them
        /// required with none failed, gives 4 successful overall and 3 required, so 1 of 2
        /// optional. Script-creation failures sit in the totals only, so they show up among the
        /// optional figures.
        /// </summary>
        public void ShowFinalSummary(String version, TextWriter console)
        {
            int successfulScriptsRun = totalScriptsRun - totalScriptsFailed;
            int successfulCommands = totalCommandsExecuted - totalCommandsFailed;
            int successfulAssertions = totalAssertionsTested - totalAssertionsFailed;
            int successfulRequiredScriptsRun = requiredScriptsRun - requiredScriptsFailed;
            int successfulRequiredCommands = requiredCommandsExecuted - requiredCommandsFailed;
            int successfulRequiredAssertions = requiredAssertionsTested - requiredAssertionsFailed;
            int successfulOptionalScriptsRun = successfulScriptsRun - successfulRequiredScriptsRun;
            int successfulOptionalCommands = successfulCommands - successfulRequiredCommands;
            int successfulOptionalAssertions = successfulAssertions - successfulRequiredAssertions;
            int requiredOptionalScriptsRun = totalScriptsRun - requiredScriptsRun;
            int requiredOptionalCommands = totalCommandsExecuted - requiredCommandsExecuted;
            int requiredOptionalAssertions = totalAssertionsTested - requiredAssertionsTested;

            console.WriteLine("==============================================================================");
            console.WriteLine("Overall Summary:");
            // Classified by command counts: none executed, only optional, only required, or a mix.
            if(totalCommandsExecuted==0)
            {
                console.WriteLine(" No tests attempted.");
            }else if (requiredCommandsExecuted == 0)
            {
                console.WriteLine(" All tests were optional.");
                if(m_HurryingSeen)
                {
                    console.WriteLine(" Optional test scripts were hurried.");
                }
            }else if (requiredOptionalCommands == 0)
            {
                console.WriteLine(" All tests were required.");
            }else{
                console.WriteLine(" Some tests were required and some tests were optional.");
                if (m_HurryingSeen)
                {
                    console.WriteLine(" Optional test scripts were hurried.");
                }
            }
            // Checked in order, and the first match wins. A crash outranks everything. A neutral
            // outcome means scripts ran, none failed, and no commands executed.
            if(m_Crashed)
            {
                console.WriteLine(" An mcengtest bug has occurred, impeding further correct execution.");
                console.WriteLine(" The tests in question will be classified as FAILED.");
            }else if (totalScriptsRun > 0 && totalScriptsFailed == 0 && totalCommandsExecuted == 0)
            {
                console.WriteLine(" Neutral outcome.");
            }else if(totalScriptsFailed == 0)
            {
                console.WriteLine(" All tests PASSED.");
            }else if (requiredScriptsFailed > 0)
            {
                console.WriteLine(" Some required tests FAILED.");
            }else if (totalScriptsFailed > 0 && requiredScriptsRun > 0)
            {
                console.WriteLine(" Required tests PASSED, some optional tests failed.");
            }else{
                console.WriteLine(" No required tests attempted, some optional tests failed.");
            }

            if (optionalProblemScriptNames.Count > 0)
            {
                console.WriteLine(" {0} had problems:",
                    optionalProblemScriptNames.Count == 1 ? "This optional file" : "These optional files");
                foreach (String filename in optionalProblemScriptNames)
                {
                    console.WriteLine("   {0}", filename);
                }
            }
            if (requiredProblemScriptNames.Count > 0)
            {
                console.WriteLine(" {0} had problems:",
                    requiredProblemScriptNames.Count == 1 ? "This required file" : "These required files");
                foreach (String filename in requiredProblemScriptNames)
                {
                    console.WriteLine("   {0}", filename);
                }
            }
            else if(optionalProblemScriptNames.Count>0)
            {
                console.WriteLine(" No required files had problems.");
            }

            // Detail lines appear only if any command ran. The required block needs required
            // commands, and the optional block needs optional ones. Totals appear only when both
            // kinds ran, since otherwise they would repeat one block.
            if (totalCommandsExecuted > 0)
            {
                if (requiredCommandsExecuted > 0)
                {
                    console.WriteLine(" Required Scripts:    {0} of {1} ({2}) succeeded.", successfulRequiredScriptsRun, requiredScriptsRun,
                                      CommandUtils.percentage(successfulRequiredScriptsRun, requiredScriptsRun));
                    console.WriteLine(" Required Commands:   {0} of {1} ({2}) succeeded.", successfulRequiredCommands, requiredCommandsExecuted, 
                                      CommandUtils.percentage(successfulRequiredCommands, requiredCommandsExecuted));
                    console.WriteLine(" Required Assertions: {0} of {1} ({2}) succeeded.", successfulRequiredAssertions, requiredAssertionsTested, 
                                      CommandUtils.percentage(successfulRequiredAssertions, requiredAssertionsTested));
                }
                if (requiredOptionalCommands > 0)
                {
                    console.WriteLine(" Optional Scripts:    {0} of {1} ({2}) succeeded.", successfulOptionalScriptsRun, requiredOptionalScriptsRun, 
                                      CommandUtils.percentage(successfulOptionalScriptsRun, requiredOptionalScriptsRun));
                    console.WriteLine(" Optional Commands:   {0} of {1} ({2}) succeeded.", successfulOptionalCommands, requiredOptionalCommands, 
                                      CommandUtils.percentage(successfulOptionalCommands, requiredOptionalCommands));
                    console.WriteLine(" Optional Assertions: {0} of {1} ({2}) succeeded.", successfulOptionalAssertions, requiredOptionalAssertions, 
                                      CommandUtils.percentage(successfulOptionalAssertions, requiredOptionalAssertions));
                }
                if (requiredCommandsExecuted > 0 && requiredOptionalCommands > 0)
                {
                    console.WriteLine(" Total Scripts:       {0} of {1} ({2}) succeeded.", successfulScriptsRun, totalScriptsRun, 
                                      CommandUtils.percentage(successfulScriptsRun, totalScriptsRun));
                    console.WriteLine(" Total Commands:      {0} of {1} ({2}) succeeded.", successfulCommands, totalCommandsExecuted, 
                                      CommandUtils.percentage(successfulCommands, totalCommandsExecuted));
                    console.WriteLine(" Total Assertions:    {0} of {1} ({2}) succeeded.", successfulAssertions, totalAssertionsTested, 
                                      CommandUtils.percentage(successfulAssertions, totalAssertionsTested));
                }
                // Environment metadata is printed only in default batch mode and only when more
                // than one script was counted.
                if (CommandKernel.DefaultBatchMode && totalScriptsRun > 1)
                {
                    console.WriteLine();
                    console.WriteLine("Environmental Metadata:");
                    console.WriteLine(CommandUtils.EnvironmentMetadata(" "));
                }
                if (m_Crashed)
                {
                    console.WriteLine(" (Because an mcengtest bug occurred, the summary above may be incomplete.)");
                }
            }
        }

        private void DrawSeparator(TextWriter console)
        {
            console.WriteLine("==============================================================================");
        }
    }
}
