using System;
using System.Collections.Generic;         // Queue
using System.IO;                          // StreamReader, StringWriter
using Engine.Misc;                        // XmlUtils
using Engine.Command;
using Engine.Test;

namespace Engine.Command
{
    class ReformatCommand
    {
        /// <summary>
        /// Defaults to the folder returned by CommandUtils and can be replaced with --assemblyPath;
        /// Main hands it to the reformatter and to CommandKernel, and parseParameters puts it in
        /// front of the default transform path.
        /// </summary>
        static string s_AssemblyPath = CommandUtils.AssemblyFileFolder();
        static string s_DefaultTransform = @"transform\xmcdtorl.xslt";
        /// <summary>
        /// These flags stay false unless parseParameters sets them, so Main must parse the
        /// arguments before it reads any of them.
        /// </summary>
        static bool s_DebugMode = false;
        static bool s_EvalMode = false;
        static bool s_TestMode = false;
        static bool s_Verbose = false;

        /// <summary>
        /// Returns 0 on success and also when a DoneException stops the run early (help output or
        /// Complain); returns 1 if the test script cannot be created or any other exception
        /// escapes.
        /// </summary>
        static int Main(string[] args)
        {
            string inFilePath;
            string[] transformPaths;
            TestScript testScript = null;

            try
            {
                // Parsing must come first because it fills the static flags and may change
                // s_AssemblyPath, which the next lines copy into the reformatter and the kernel.
                parseParameters(args, out inFilePath, out transformPaths);
                Reformatter reformater = new Reformatter();
                reformater.AssemblyPath = s_AssemblyPath;
                CommandKernel.DefaultAssemblyPath = s_AssemblyPath;
                CommandKernel.DefaultBatchMode = true;
                VirtualEditor.DefaultDisplayMode = DisplayModeName.Visual;
                StringWriter outDoc = new StringWriter();
                // The reformatter receives the input file and the ordered transform list, and its
                // output goes into outDoc in memory instead of to a file.
                reformater.XmlPipe(
                    new StreamReader(inFilePath), transformPaths, outDoc
                );
                // The script is the literal "start" line followed by the transformed XML with its
                // xmlns attributes removed; every mode below works on this same text.
                string script = "start\n";
                string cmcdl = outDoc.ToString();
                script += XmlUtils.StripXmlnsAttrs(cmcdl);
                string message;
                int execErrors;

                // Test mode is checked before eval mode, so passing both -t and -e runs only the
                // test.
                if (s_TestMode)
                {
                    if (s_Verbose)
                        Console.WriteLine("Script from {0} ...\n{1}\n", inFilePath, script);
                    testScript = TestScript.TryCreateFromVirtualFile(
                        out message,
                        script,
                        inFilePath
                    );
                    // A null script means creation failed, and message holds the reason.
                    if (testScript == null)
                    {
                        Console.WriteLine(message);
                        return 1;
                    }
                    // Execute returns an error count, and the message adds an "s" for any count
                    // other than one: 1 prints "1 error", 3 prints "3 errors".
                    execErrors = testScript.Execute();
                    if (execErrors == 0)
                        Console.WriteLine(
                            "File {0} executed correctly.",
                            inFilePath
                        );
                    else
                        Console.WriteLine(
                            "File {0} got {1} error{2}.",
                            inFilePath,
                            execErrors,
                            execErrors == 1 ? "" : "s"
                        );
                }
                else if (s_EvalMode)
                {
                    testScript = TestScript.TryCreateMinimal();
                    // The script is split into separate expressions, and each one is queued in
                    // order as a Command-mode request before any of them is processed.
                    Queue<string> expressions = LispUtils.scanExpressions(script);

                    while (expressions.Count > 0)
                        testScript.EnqueueRequest(new CommandPair(
                            expressions.Dequeue(),
                            InputModeName.Command
                        ));
                    testScript.ProcessRequests();
                }
                else
                    Console.WriteLine(script);
                // testScript is still null in plain print mode, so only the test and eval paths
                // unload it.
                if (testScript != null)
                    testScript.Unload(true);
            }
            // Fake exception.
            catch (DoneException) { }
            // Real exceptions.
            catch (Exception ex)
            {
                Console.WriteLine("!!!ERROR!!!");
                Console.WriteLine(ex);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Complain never returns normally: it prints the message and throws DoneException, which
        /// Main catches and turns into exit code 0.
        /// </summary>
        static void Complain(string msg)
        {
            Console.WriteLine(msg);
            throw new DoneException();
        }

        static void parseParameters(
            string[] args,
            out string source,
            out string[] transforms
        ) {
            int iArg = 0;
            // iTransform starts at -1 so that the first non-option argument becomes the source and
            // each later one fills the transform slots from index 0.
            int iTransform = -1;
            // The temporary array is sized to args.Length because there can never be more
            // transform paths than arguments.
            string[] tempPaths = new string[args.Length];
            int iSource = -1;

            for (; iArg < args.Length; iArg ++)
            {
                string arg = args[iArg];

                if (
                    arg.Equals("--assemblyPath")
                    ||
                    arg.Equals("--assemblypath")
                    ||
                    arg.Equals("-ap")
                ) s_AssemblyPath = args[++ iArg];
                else if (arg.Equals("--debug") || arg.Equals("-d"))
                    s_DebugMode = true;
                else if (arg.Equals("--eval") || arg.Equals("-e"))
                    s_EvalMode = true;
                else if (arg.Equals("--test") || arg.Equals("-t"))
                    s_TestMode = true;
                else if (arg.Equals("--verbose") || arg.Equals("-v"))
                    s_Verbose = true;
                // Output.
                else if (
                    arg.Equals("--help") || arg.Equals("-h") || arg.Equals("-?")
                )
                {
                    Console.WriteLine("Options:");
                    Console.WriteLine(" --assemblyPath path   Specifies the path containing this assembly.");
                    Console.WriteLine(" --debug               Shows debugging data.");
                    Console.WriteLine(" --help                Shows this message.");
                    throw new DoneException();
                }
                else if (arg[0].Equals('-'))
                    throw new Exception("Unknown argument: " + arg);
                // Not a - argument - file name.
                else
                {
                    // Example: "in.xml a.xslt b.xslt" sets iSource=0, tempPaths[0]=a.xslt and
                    // tempPaths[1]=b.xslt, and leaves iTransform=2.
                    if (iTransform < 0)
                        iSource = iArg;
                    else
                        tempPaths[iTransform] = arg;
                    iTransform ++;
                }
            }
            if (iSource < 0)
                Complain("No filenames specified.");
            // Zero here means a source was given but no transforms, so the default transform is
            // added as the only entry.
            if (iTransform == 0)
            {
                // Append the assembly path to the default.
                tempPaths[iTransform] = s_AssemblyPath + s_DefaultTransform;
                iTransform ++;
            }
            source = args[iSource];
            // Only the iTransform slots that were filled are copied, which trims the unused tail
            // of tempPaths.
            transforms = new string[iTransform];
            Array.Copy(tempPaths, 0, transforms, 0, iTransform);
            if (s_DebugMode)
            {
                Console.WriteLine(
                    "assemblyPath=" + s_AssemblyPath
                );
                Console.WriteLine("source=" + source);
                Console.WriteLine(
                    "transforms("
                    + transforms.Length
                    + "):"
                );
                for (iArg = 0; iArg < transforms.Length; iArg ++)
                    Console.WriteLine(
                        ' ' + "transform" + iArg + ": " + transforms[iArg]
                    );
            }
        }
    }
}
