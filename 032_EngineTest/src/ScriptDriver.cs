/*
 * Runs a batch of test scripts through one command kernel and turns the outcome into a process
 * exit code. Main first checks for a "--subprocess" request. That request relaunches this same
 * program as a child process with the remaining arguments, then exits with the child's code.
 * Otherwise Parameters.Process fills the static settings and the script queue from the arguments,
 * and each queued script runs through Statistics. A final summary and an optional overview follow.
 * The nested StreamPipe drains a child's output and error streams on two threads, so the parent
 * can collect both.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using Engine.Command;
using Engine.Misc;

namespace Engine.Test
{
    /// <summary>
    /// Derives from MarshalByRefObject, so a caller in another application domain can hold a proxy
    /// to an instance and call DoMain with its own writer.
    /// </summary>
    public class ScriptDriver : MarshalByRefObject
    {
        /// <summary>
        /// Filled by Parameters.Process; Main runs the scripts in queue order.
        /// </summary>
        static Queue<TestScript> s_TestScripts = new Queue<TestScript>();
        /// <summary>
        /// When set, each script logs to a file named by the script's file name while it runs, and
        /// logging is turned off again after it.
        /// </summary>
        static bool s_AutoLog = false;
        /// <summary>
        /// Culture name applied to the thread after every script.
        /// </summary>
        static String s_Culture = "en-US";
        static String s_Filter = ".test";
        static bool s_ShowSummary = true;
        static int s_FilesNamed = 0;
        /// <summary>
        /// Messages for scripts that could not be created; Statistics counts each as one script run
        /// and failed.
        /// </summary>
        static Queue<String> s_ScriptCreationFailures = new Queue<string>();

        /// <summary>
        /// Acts only when the runtime is terminating. It prints the exception's type and text, then
        /// exits with code 1, so a crash reads as a test failure. The cast sits in a try because
        /// ExceptionObject need not be an Exception; in that case the placeholder message is
        /// printed.
        /// </summary>
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs eventArgs)
        {
            if (eventArgs.IsTerminating) //Gets a value indicating whether the common language runtime is terminating.
            {
                string eo = "null";
                string eom = "(no message available)";
                if (eventArgs.ExceptionObject != null)
                {
                    eo = eventArgs.ExceptionObject.GetType().ToString();
                    try {
                        eom = ((Exception)eventArgs.ExceptionObject).ToString();
                    }catch{}
                }
                System.Console.WriteLine("EXITING WITH CODE 1 DUE TO UNHANDLED EXCEPTION OF CLASS {0}:\n{1}", eo, eom);
                Environment.Exit(1);
            }
        }
        private static Assembly AssemblyLoadFailedHandler(object sender, ResolveEventArgs e)
        {
            String fullName = e.Name;
            int comma = fullName.IndexOf(',');
            String baseName = comma >= 0 ? fullName.Substring(0, comma) : fullName;
            baseName = Path.GetFileName(baseName);
            if (!baseName.EndsWith(".exe"))
            {
                baseName = Path.GetFileNameWithoutExtension(baseName) + ".dll";
            }
            DirectoryInfo baseDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            String fullPath = Path.Combine(baseDir.FullName, baseName);
            Assembly assem = Assembly.LoadFile(fullPath);
            return assem;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public int DoMain(String[] args, TextWriter stdout)
        {
            Console.SetOut(stdout);
            return Main(args);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static int Main(String[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler); // This adds a function that gets called when there's an unhandled exception anywhere in the main thread of the excutable. 
            // Must come first: with "--subprocess" as the first argument, it runs the child and
            // exits the process, so nothing below runs.
            manageSubprocess(args);
            Statistics stats = new Statistics();
            Summarizer summarizer = new Summarizer(stats);
            CommandKernel.CommandName = "mcengtest";
            CommandKernel kernel = new CommandKernel();
            String version = "UNKNOWN";
            kernel.BatchMode = true; 
            kernel.Verbose = false;
            // Read straight from args, so it takes effect even if parameter processing fails.
            bool verbose = Array.IndexOf(args, "--verbose") >= 0;
            try
            {
                    String failedParameterMessage;
                    failedParameterMessage = Parameters.Process(kernel, args, ref s_AutoLog, ref s_ShowSummary,
                        ref s_Culture, ref s_Filter, ref s_FilesNamed, ref s_TestScripts, ref s_ScriptCreationFailures);
                    version = kernel.GetEngineVersion();
                    // Creation failures are printed before the syntax check below, so they still
                    // show when the run then stops without a summary.
                    stats.NoticeScriptCreationFailures(s_ScriptCreationFailures, Console.Out);
                    if (failedParameterMessage.Length > 0)
                    {
                        Console.WriteLine(failedParameterMessage);
                        Console.WriteLine("Exiting because of syntax error. No tests performed.");
                        return 1;
                    }

                TextWriter console = Console.Out;
                foreach (TestScript tScript in s_TestScripts)
                {
                    // Setting and clearing the log file around each script gives every script its
                    // own log.
                    if (s_AutoLog)
                    {
                        kernel.LogFile = tScript.FileName;
                    }
                    stats.ExecuteAndSummarize(tScript, kernel, console);
                    if (s_AutoLog)
                    {
                        kernel.LogFile = null;
                    }
                    // Resetting the culture after each script keeps a culture change made by one
                    // script out of the next.
                    CultureInfo userCulture = new CultureInfo(s_Culture);
                    Thread.CurrentThread.CurrentCulture = userCulture;
                    Thread.CurrentThread.CurrentUICulture = userCulture;
                    kernel.Unload();
                }
            }catch(DoneQuietlyException){
                return stats.ResultCode;
            }catch(DoneException e) {
                e.ToString();
                //ignore it...the program is about to end
            }catch (Exception e){
                Console.WriteLine("!!!ERROR!!!");
                Console.WriteLine(e);
                Console.WriteLine(CommandKernel.CommandName + " Debug Info:");
                Console.WriteLine(" AssemblyPath: \"" + kernel.AssemblyPath + "\"");
                Console.WriteLine(" AppData:      \"" + kernel.AppData + "\"");
                stats.NoticeCrash();
                s_ShowSummary = true;
            } finally {
                kernel.Unload();
                CommandUtils.OnExitInstance();
            }
            kernel = null; // just for breakpoints that may go into the ScriptDriver domain.
            if (s_ShowSummary)
            {
                stats.ShowFinalSummary(version, Console.Out);
                // Errors while writing the overview are caught and printed, so they cannot change
                // the exit code.
                try
                {
                    if (CommandKernel.WriteOverview)
                    {
                        summarizer.ShowOverview(version, Console.Out);
                    }
                    else
                    {
                        Console.WriteLine("No overview was requested.");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Problem writing overview:\n{0}\n", e.Message);
                }
            }
            int result = stats.ResultCode;
            if (result == 0 && stats.Crashed)
            {
                result = 1;
            }
            if (verbose)
            {
                Console.WriteLine("EXITING WITH {0}", result);
            }
            return result;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        static void LaunchSubprocess(String[] args, out int code, out String output)
        {
            // Starts at 1 so that a failure before the child finishes reports an error.
            code = 1;
            try
            {
                Process subprocess = new Process();
                ProcessStartInfo spinfo = subprocess.StartInfo;
                spinfo.CreateNoWindow = true;
                // Resolved relative to the working directory and search path, not to this
                // assembly's location.
                // This program as installed: beside this assembly, run through mono off Windows.
                string exe = Assembly.GetExecutingAssembly().Location;
                bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                // On Windows the assembly is started directly; elsewhere the command is mono with
                // the assembly path as its first argument.
                spinfo.FileName = windows ? exe : "mono";
                spinfo.UseShellExecute = false;
                // Off Windows, the assembly path, converted by the same helper, is placed before
                // the script arguments with a space between them.
                spinfo.Arguments = (windows ? "" : Misc.StringUtils.ToCommandString(new String[] { exe }) + " ") + Misc.StringUtils.ToCommandString(args);
                spinfo.WindowStyle = ProcessWindowStyle.Hidden;
                spinfo.RedirectStandardOutput = true;
                spinfo.RedirectStandardError = true;
                subprocess.Start();
                StreamPipe xfer = new StreamPipe(subprocess.StandardOutput, subprocess.StandardError);
                // Both streams are read on separate threads so that neither redirected pipe can fill up and block the subprocess.
                xfer.EncacheStandardErrorToEnd();
                xfer.EncacheStandardOutputToEnd();
                // Each Get call joins its reader thread, so this waits for both streams to close.
                // The text is the output section, then the error section, then "THAT'S ALL".
                output = String.Format("{0}{1}\nTHAT'S ALL",xfer.GetStandardOutputToEnd(),xfer.GetStandardErrorToEnd());
                // Reached only after both streams ended, so the exit code can be read right after.
                subprocess.WaitForExit();
                code = subprocess.ExitCode;
            }catch(Exception f){
                output = String.Format("Error while managing subprocess:\n{0}", f.Message);
            }
        }

        static void manageSubprocess(String[] args)
        {
            // Example: "--subprocess a.test --verbose" relaunches with "a.test --verbose". In that
            // case this method ends the process with the child's code and never returns.
            if (args.Length > 0 && args[0] == "--subprocess")
            {
                int code;
                String output;
                String[] subArgs = new String[args.Length - 1];
                Array.Copy(args, 1, subArgs, 0, args.Length - 1);
                LaunchSubprocess(subArgs, out code, out output);
                Console.WriteLine("{0} exit from subprocess was detected:\n{1}", (code==0?"Normal":"Error"), output);
                // Printed in hex, so code 1 shows as "0x1" and 255 as "0xff".
                Console.WriteLine("Exiting with HRRESULT 0x{0:x}.",code);
                Environment.Exit(code);
            }
        }

        /// <summary>
        /// Holds a child's redirected output and error readers. Each Encache method starts a thread
        /// that reads one stream to its end into a field. Each Get method starts that thread if it
        /// has not run, then joins it and returns the text, so it blocks until the stream closes.
        /// </summary>
        private class StreamPipe : MarshalByRefObject
        {
            private StreamReader m_StandardOutput;
            private StreamReader m_StandardError;
            private Thread m_OutputThread;
            private Thread m_ErrorThread;
            /// <summary>
            /// Replaced by the reader thread when its stream ends.
            /// </summary>
            private String m_OutputText = "NEVER SET";
            private String m_ErrorText = "NEVER SET";

            public StreamPipe(StreamReader stdout, StreamReader stderr)
            {
                m_StandardOutput = stdout;
                m_StandardError = stderr;
            }

            public void ConsumeStandardOutputToEnd()
            {
                // The heading prefix lets the combined text show which stream each part came from.
                m_OutputText = String.Format("STANDARD OUTPUT:\n{0}", m_StandardOutput.ReadToEnd());
            }

            public void ConsumeStandardErrorToEnd()
            {
                m_ErrorText = String.Format("ERROR OUTPUT:\n{0}", m_StandardError.ReadToEnd());
            }

            public void EncacheStandardOutputToEnd()
            {
                m_OutputThread = new Thread(new ThreadStart(ConsumeStandardOutputToEnd));
                m_OutputThread.Start();
            }

            public void EncacheStandardErrorToEnd()
            {
                m_ErrorThread = new Thread(new ThreadStart(ConsumeStandardErrorToEnd));
                m_ErrorThread.Start();
            }

            public String GetStandardOutputToEnd()
            {
                // Starts the reader here if no Encache call did, so Get works on its own.
                if (m_OutputThread == null)
                {
                    EncacheStandardOutputToEnd();
                }
                m_OutputThread.Join();
                return m_OutputText;
            }

            public String GetStandardErrorToEnd()
            {
                if (m_ErrorThread == null)
                {
                    EncacheStandardErrorToEnd();
                }
                m_ErrorThread.Join();
                return m_ErrorText;
            }
        }
    }
}
