/*
 * Reads the test engine's command line in one left-to-right pass, then prepares the scripts to
 * run. Each option does one of four things: it sets a static default on VirtualEditor,
 * CommandKernel or VirtualDocument and copies it onto the given kernel, it fills one of the
 * caller's ref outputs, it queues an evaluation request, or it prints something and stops by
 * throwing DoneQuietlyException. Every argument that is not an option is taken as a file name or
 * wildcard, expanded by CommandUtils.MatchFiles, and turned into TestScript objects in the
 * caller's queue. After the loop, queued requests run, and an interactive script is added when no
 * files were named or batch mode is off. Order matters, because later options overwrite earlier
 * ones, and --recursive and --filter only affect file arguments that come after them.
 */
extern alias efi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using Engine.Command;
using Engine.Misc;

using EfiSymbolicsEmitter;

namespace Engine.Test {

  /// <summary>
  /// Empty class. Process creates one instance and passes it only to the --md5 and --release
  /// branches.
  /// </summary>
  class PetRock { }

  class Parameters {
    #region Helper methods
    /// <summary>
    /// Every occurrence of this string in an --outPath value is replaced by a 14-digit local-time
    /// stamp (year, month, day, hour, minute, second). For example, "out_+" becomes "out_" followed
    /// by those 14 digits.
    /// </summary>
    static readonly string s_DateTimePlacementMarker = "+"; //> Only for outPaths

    /// <summary>
    /// Callers pass ++i, so n is the index of the value that follows the option. When the option
    /// was the last argument, this prints a line such as "Missing argument: --outpath
    /// &lt;?foldername?&gt;" and stops the run.
    /// </summary>
    static string GetArg(string[] args, int n, string context, string argname) {
      if (n >= args.Length) {
        Console.WriteLine("Missing argument: --{0} <?{1}?>", context, argname);
        throw new DoneQuietlyException();
      }
      return args[n];
    }
    /// <summary>
    /// int.TryParse uses the current culture, so an earlier --culture can matter here. A value
    /// outside the int range fails the same way as text. Sign and range checks are left to the
    /// caller.
    /// </summary>
    static int GetIntArg(string[] args, int n, string context, string argname) {
      string inp = GetArg(args, n, context, argname);
      int outp;
      if (!int.TryParse(inp, out outp)) {
        Console.WriteLine("Not integer: --{0} <?{1}?>", context, argname);
        throw new DoneQuietlyException();
      }
      return outp;
    }
    /// <summary>
    /// Only the exact lowercase "now" is special. Anything else goes through DateTime.TryParse with
    /// the current culture. On failure the message echoes args[n-1], which is the option as the
    /// user typed it. Exit throws, so the return below is reached only on success.
    /// </summary>
    static DateTime GetDateTimeArg(string[] args, int n, string context, string argname) {
      string inp = GetArg(args,n,context,argname);
      if (inp=="now")
        return DateTime.Now;
      DateTime outp;
      if (!DateTime.TryParse(inp,out outp))
        Exit("Bad time format \"{0} {1}\".\nTry using \"yyyy-mm-dd hh:mm:ss\".",
             args[n-1],inp);
      return outp;
    }
    static bool GetBoolArg(string[] args, int n, string context, string argname) {
      string inp = GetArg(args, n, context, argname);
      // Lowercasing makes the accepted words case-insensitive, so "YES" and "Y" both give true.
      // Values such as "1" or "on" are rejected.
      string forTest = inp.ToLower();
      bool outp;
      if (forTest == "true" || forTest == "t" || forTest =="yes" || forTest == "y")
        outp = true;
      else if (forTest == "false" || forTest =="f" || forTest == "no" || forTest == "n")
        outp = false;
      else {
        Console.WriteLine("Not boolean: --{0} <?{1}?>", context, argname);
        throw new DoneQuietlyException();
      }
      return outp;
    }

    /// <summary>
    /// Walks args once and returns "" on success or an error message for the caller to print.
    /// param_FilesNamed counts every non-option argument, including ones that match nothing. Both
    /// queues are appended to, never cleared, so they must be non-null on entry.
    /// </summary>
    public static string Process(CommandKernel kernel, string[] args,
                                   ref bool param_AutoLog, ref bool param_ShowSummary,
                                   ref string param_Culture, ref string param_Filter,
                                   ref int param_FilesNamed,
                                   ref Queue<TestScript> param_TestScripts,
                                   ref Queue<String> param_ScriptCreationFailures)
    {
      // Passed by ref into MatchFiles for each file argument, so the value left by one argument is
      // what the next call receives.
      string baseDir = null;
      string forTest;
      // Records that --pprint ran, so a command line with only pretty-printing and no files ends
      // quietly instead of opening an interactive session.
      bool prettyPrint = false;
      int i = 0;
      PetRock petrock = new PetRock();
      // Option branches advance i themselves with ++i when they take a value. Each branch ends in
      // continue or a throw, so only one handler sees each argument.
      for (; i < args.Length; ++i) {
        string s = args[i];
        if (s.Equals("--Level") || s.Equals("--level")
                                || s.Equals("-lv"))  {
          try {
            // The value is lowercased before the case-sensitive Enum.Parse, so it can match only
            // members whose names are all lowercase. Enum.Parse also accepts comma-separated names
            // and combines them.
            VirtualEditor.DefaultLevel = (DocumentStatusName)Enum.Parse(typeof(DocumentStatusName),GetArg(args,++i,"level","supported level flags").ToLowerInvariant());
            kernel.Level = VirtualEditor.DefaultLevel;
          }
          catch (Exception x) {
            // The catch also receives the DoneQuietlyException thrown by GetArg when no value
            // follows the option, so that case returns a message too. The list skips the enum's
            // zero value.
            StringBuilder supportedLevels = new StringBuilder();
            supportedLevels.Append("Currently supported flags are:");
            foreach (DocumentStatusName sn in Enum.GetValues(typeof(DocumentStatusName)))
              if (sn != default(DocumentStatusName))
                supportedLevels.AppendFormat("\n  {0}",sn);
            // Returning here ends parsing, so any arguments after a bad level are never read.
            return string.Format("{0}\n{1}",x.Message,supportedLevels);
          }
          continue;
        }

        if (s.Equals("--enable") || s.Equals("-enb")) {
          bool seenALL = false;
          List<string> splitTags = CommandUtils.ParseTags(GetArg(args,++i,"enable","tags"));
          foreach (string t in splitTags) {
            // The check is case-sensitive because tags are. "ALL" is recorded as a tag like any
            // other, and a differently capitalised form stops the run.
            if (t=="ALL") {
              seenALL = true;
              CommandKernel.EnabledTags.Add("ALL");
            }
            else if (t.ToUpper()=="ALL") // "ALL" with other capitalizations is an error
              Exit("Special syntax '{0} {1}' is disallowed to avoid confusion because tags are case-sensitive. Please use '{0} ALL' instead.",s,t);
            else
              CommandKernel.EnabledTags.Add(t);
          }
          // Runs after all tags were added, but Exit throws, so a list like ALL plus one other tag
          // (Count 2) never reaches the caller.
          if (seenALL && splitTags.Count!=1)
            Exit("Special syntax '{0} ALL' may not occur with other tags.",s);
          continue;
        }

        if (s.Equals("--disabledAction") || s.Equals("--disabledaction") || s.Equals("-da")) {
          string actionSymbol = GetArg(args,++i,"disabledAction","action");
          // Comparison is case-insensitive, so "HURRY" and "hurry" both select Hurry.
          forTest = actionSymbol.ToLower();
          if (forTest=="hurry")
            CommandKernel.DisabledScriptAction = IgnorableActionName.Hurry;
          else if (forTest=="optional")
            CommandKernel.DisabledScriptAction = IgnorableActionName.Optional;
          else
            Exit("{0}: The value of the {1} argument must be Hurry or Optional.",CommandKernel.CommandName,actionSymbol);
          continue;
        }

        if (s.Equals("--outPath") || s.Equals("--outpath") || s.Equals("-op")) {
          string newoutpath = GetArg(args,++i,"outpath","foldername");
          // Might be needed for running in IDEs
          newoutpath = Path.Combine(Directory.GetCurrentDirectory(),newoutpath);
          bool newOutPath=true;
          // With the marker present, the directory is created at once without asking.
          // Directory.CreateDirectory does nothing if the directory already exists. The full name
          // it returns replaces the path.
          if (newoutpath.Contains(s_DateTimePlacementMarker)) {
            DateTime now = DateTime.Now;
            string uid = string.Format("{0}{1:00}{2:00}{3:00}{4:00}{5:00}",
                                       now.Year, now.Month, now.Day,
                                       now.Hour, now.Minute, now.Second);
            newoutpath = newoutpath.Replace(s_DateTimePlacementMarker,uid);
            Console.WriteLine("Creating output directory {0} ...\n",newoutpath);
            DirectoryInfo dirinf = Directory.CreateDirectory(newoutpath);
            newoutpath = dirinf.FullName;
          }
          if (!Directory.Exists(newoutpath)) {
            Console.WriteLine("Directory {0} doesn't exist.",newoutpath);
            Console.WriteLine("Press 'y' to create directory,");
            Console.WriteLine("      'i' to ignore the outPath flag,");
            Console.WriteLine("      or any other key to abort:");
            // The key is compared case-sensitively, so 'Y' or 'I' falls to the default branch and
            // aborts.
            char res = Console.ReadKey().KeyChar;
            Console.WriteLine();
            switch(res) {
            // Choosing 'i' clears newOutPath, which keeps the earlier default and kernel OutPath
            // unchanged.
            case 'i': newoutpath = null; newOutPath = false; break;
            case 'y': DirectoryInfo dirinf = Directory.CreateDirectory(newoutpath);
                      newoutpath = dirinf.FullName;
                      Console.WriteLine("Creating output directory {0} ...\n",newoutpath);
                      break;
            default: Exit("{0}: Aborting...",CommandKernel.CommandName); break;
            }
          }
          // Sets the static default first and then the kernel, so documents created later and the
          // current kernel agree.
          if (newOutPath) {
            VirtualEditor.DefaultOutPath = newoutpath;
            kernel.OutPath = VirtualEditor.DefaultOutPath;
          }
          continue;
        }

        if (s.Equals("--copyRoot") || s.Equals("--copyroot") || s.Equals("-cr")) {
          // Stored as typed. Unlike --outPath it is not combined with the working directory or
          // checked for existence.
          CommandKernel.CopyRoot = GetArg(args,++i,"copyRoot","path");
          continue;
        }

        if (s.Equals("--sourceRoot") || s.Equals("--sourceroot") || s.Equals("-sr")) {
          CommandKernel.SourceRoot = GetArg(args,++i,"sourceRoot","path");
          continue;
        }

        if (s.Equals("--symbolics")) {
          // The name is stored before it is checked. Exit stops the run on an unknown name, so no
          // bad value is ever used.
          CommandKernel.SymbolicEngine = GetArg(args,++i,"symbolics","symbolic engine");
          // The engine's symbolic evaluations go to the evaluator of that name (MuPad by default).
          object evaluator = Array.Find(new object[] { DorroNia.MuPad.singleton, DorroNia.Axiom.singleton },
            d => d.ToString().Equals(CommandKernel.SymbolicEngine, StringComparison.OrdinalIgnoreCase));
          if (evaluator == null)
            Exit("Unknown symbolic engine \"{0}\": MuPad or Axiom.", CommandKernel.SymbolicEngine);
          // This writes a static field in the assembly reached through the efi alias, so the
          // choice applies to the whole process and not only to this kernel.
          efi::EfiSymbolics.values.default_symbolic_evaluator = evaluator;
          continue;
        }
        if (s.Equals("--assemblyPath") || s.Equals("--assemblypath") || s.Equals("-ap")) {
          CommandKernel.DefaultAssemblyPath = GetArg(args,++i,"assemblypath","foldername");
          kernel.AssemblyPath = CommandKernel.DefaultAssemblyPath;
          continue;
        }

        if (s.Equals("--appData") || s.Equals("--appdata") || s.Equals("-ad")) {
          CommandKernel.DefaultAppData = GetArg(args,++i,"appdata","foldername");
          kernel.AppData = CommandKernel.DefaultAppData;
          continue;
        }

        if (s.Equals("--batch") || s.Equals("-b")) {
          // Batch and interactive write the same field, so whichever of --batch or --interactive
          // comes last wins. The value also decides, after the loop, whether an interactive script
          // is added.
          CommandKernel.DefaultBatchMode = true;
          kernel.BatchMode = CommandKernel.DefaultBatchMode;
          continue;
        }

        if (s.Equals("--dateTime") || s.Equals("--datetime") || s.Equals("-dt")) {
          CommandKernel.ExecutionTime = GetDateTimeArg(args,++i,"dateTime","yyyy-mm-dd hh:mm:ss");
          // The UID has the same 14-digit shape as the --outPath stamp. That stamp is taken from
          // DateTime.Now, not from this time.
          CommandKernel.ExecutionUID = CommandKernel.ExecutionTime.ToString("yyyyMMddHHmmss");
          continue;
        }

        if (s.Equals("--UserEfi") || s.Equals("--userefi") || s.Equals("-ue")) {
          // The value is inverted. "--userEfi false" sets DisableUserEfisByDefault to true.
          CommandKernel.DisableUserEfisByDefault = !GetBoolArg(args,++i,"userEfi","true/false");
          // Also written into the document that is already open, because changing only the default
          // would not affect it.
          kernel.CurrentDocument.SetOption("disable_user_efis", CommandKernel.DisableUserEfisByDefault); // Kludge
          continue;
        }

        if (s.Equals("--overviewName") || s.Equals("--overviewname") || s.Equals("-ovn")) {
          CommandKernel.OverviewName = GetArg(args,++i,"overviewName","namepart");
          continue;
        }

        if (s.Equals("--overviewPath") || s.Equals("--overviewpath") || s.Equals("-ovp")) {
          CommandKernel.OverviewPath = GetArg(args,++i,"overviewPath","foldername");
          continue;
        }

        if (s.Equals("--overviewSubdirs") || s.Equals("--overviewsubdirs") || s.Equals("-ovs")) {
          // Takes no value. It is a switch that is only ever turned on here.
          CommandKernel.OverviewSubdirs = true;
          continue;
        }

        if (s.Equals("--overview") || s.Equals("-ov")) {
          // Unlike --overviewSubdirs, this option needs an explicit boolean value.
          CommandKernel.WriteOverview = GetBoolArg(args,++i,"writeOverview","true/false");
          continue;
        }

        if (s.Equals("--resetAssumptions") || s.Equals("--resetassumptions") || s.Equals("-ra")) {
          CommandKernel.ResetSymbolicAssumptionsAfterScript = GetBoolArg(args,++i,"resetAssumptions","true/false");
          continue;
        }

        if (s.Equals("--interactive") || s.Equals("-i")) {
          CommandKernel.DefaultBatchMode = false;
          kernel.BatchMode = CommandKernel.DefaultBatchMode;
          continue;
        }

        if (s.Equals("--recursive") || s.Equals("-r")) {
          // MatchFiles reads kernel.Recursive when each file argument is reached, so only file
          // arguments after this flag are searched recursively.
          VirtualEditor.DefaultRecursive = true;
          kernel.Recursive = VirtualEditor.DefaultRecursive;
          continue;
        }

        if (s.Equals("--debug")) {
          VirtualEditor.DefaultDebugMode = true;
          kernel.DebugMode = VirtualEditor.DefaultDebugMode;
          continue;
        }

        if (s.Equals("--hurry")) {
          // This sets OptionalScriptAction, a different field from the DisabledScriptAction set by
          // --disabledAction.
          CommandKernel.OptionalScriptAction = IgnorableActionName.Hurry;
          continue;
        }

        if (s.Equals("--callbacks") || s.Equals("-cb")) {
          VirtualEditor.DefaultTraceCallbacks = true;
          kernel.TraceCallbacks = VirtualEditor.DefaultTraceCallbacks;
          continue;
        }

        if (s.Equals("--culture") || s.Equals("-cu")) {
          param_Culture = GetArg(args,++i,"culture","spec");
          // The CultureInfo constructor throws for an unknown name, and nothing here catches it,
          // so the exception leaves Process. Later --dateTime and --workers values are parsed
          // under the new culture.
          CultureInfo newCulture = new CultureInfo(param_Culture);
          Thread.CurrentThread.CurrentCulture = newCulture;
          Thread.CurrentThread.CurrentUICulture = newCulture;
          continue;
        }

        if (s.Equals("--filter")) {
          // Applied at the EndsWith test in the file loop, so file arguments before this option
          // were filtered with the caller's initial value.
          param_Filter = GetArg(args,++i,"filter","suffix");
          continue;
        }

        if (s.Equals("--xml") || s.Equals("--XML") || s.Equals("--Xml")) {
          VirtualEditor.DefaultDisplayMode = DisplayModeName.XML;
          kernel.DisplayMode = VirtualEditor.DefaultDisplayMode;
          continue;
        }

        if (s.Equals("--eval") || s.Equals("-e")) {
          // The request is only queued here and runs in ProcessRequests after the loop. It uses
          // the input mode in effect at this point, so an --RL placed before --eval changes how
          // the expression is read.
          kernel.EnqueueRequest(GetArg(args,++i,"eval","exp"),kernel.InputMode);
          continue;
        }

        if (s.Equals("--nolog") || s.Equals("-nl")) {
          param_AutoLog = false;
          continue;
        }

        if (s.Equals("--log") || s.Equals("-l")) {
          param_AutoLog = true;
          continue;
        }

        if (s.Equals("--RLeval") || s.Equals("--rleval") || s.Equals("-rle")) {
          kernel.EnqueueRequest(GetArg(args,++i,"RLeval","RL_exp"),InputModeName.RL);
          continue;
        }

        if (s.Equals("--RL") || s.Equals("--rl") || s.Equals("-rl")) {
          VirtualEditor.DefaultInputMode = InputModeName.RL;
          kernel.InputMode = VirtualEditor.DefaultInputMode;
          continue;
        }

        if (s.Equals("--mathcad") || s.Equals("--Mathcad") || s.Equals("-mc")) {
          Console.WriteLine("Experimental/unsupported Mathcad mode enabled.");
          VirtualEditor.DefaultInputMode = InputModeName.Mathcad;
          kernel.InputMode = VirtualEditor.DefaultInputMode;
          continue;
        }

        if (s.Equals("--mcEval") || s.Equals("--mceval") || s.Equals("-mce")) {
          kernel.EnqueueRequest(GetArg(args,++i,"mcEval","mc_exp"),InputModeName.Mathcad);
          continue;
        }

        if (s.Equals("--mcRL") || s.Equals("--mcrl") || s.Equals("-mcr")) {
          // Unlike the --mcEval request, this converts and prints immediately while parsing
          // continues.
          string outp = (string)values.mcshowRL(GetArg(args,++i,"mcRL","mc_exp"));
          Console.WriteLine(outp);
          continue;
        }

        if (s.Equals("--mcXML") || s.Equals("--mcxml") || s.Equals("-mcx")) {
          string outp = (string)values.mcshowXML(GetArg(args,++i,"mcXML","mc_exp"));
          Console.WriteLine(outp);
          continue;
        }

        if (s.Equals("--muEval") || s.Equals("--mueval") || s.Equals("-mue")) {
          kernel.EnqueueRequest(GetArg(args,++i,"muEval","mu_exp"),InputModeName.MuPAD);
          continue;
        }

        if (s.Equals("--muRL") || s.Equals("--murl") || s.Equals("-mur")) {
          // Prints at once, like --mcRL, using the non-mc conversion on the same values type.
          string outp = (string)values.showRL(GetArg(args,++i,"muRL","mu_exp"));
          Console.WriteLine(outp);
          continue;
        }

        if (s.Equals("--muXML") || s.Equals("--muxml") || s.Equals("-mux")) {
          string outp = (string)values.showXML(GetArg(args,++i,"muXML","mu_exp"));
          Console.WriteLine(outp);
          continue;
        }

        if (s.Equals("--name") || s.Equals("-n")) {
          CommandKernel.CommandName = GetArg(args,++i,"name","cmd_name");
          // The prompt is rebuilt from the name, so --name overrides an earlier --prompt, while a
          // later --prompt overrides this one.
          CommandKernel.CommandPrompt = CommandKernel.CommandName + "> ";
          continue;
        }

        if (s.Equals("--pprint") || s.Equals("-pp")) {
          string arg = GetArg(args,++i,"pprint","exp");
          try {
            // A parse error is printed and the run continues, and prettyPrint is set either way.
            Console.WriteLine(LispUtils.PrettyString(arg));
          } catch (Exception e) {
            Console.WriteLine("Error: {0}",e.Message);
          }
          prettyPrint = true;
          continue;
        }

        if (s.Equals("--prompt") || s.Equals("-p")) {
          CommandKernel.CommandPrompt = GetArg(args,++i,"prompt","cmd_prompt");
          continue;
        }

        if (s.Equals("--quiet")) {
          VirtualEditor.DefaultVerbose = false;
          kernel.Verbose = VirtualEditor.DefaultVerbose;
          continue;
        }

        if (s.Equals("--verbose") || s.Equals("-vb")) {
          VirtualEditor.DefaultVerbose = true;
          kernel.Verbose = VirtualEditor.DefaultVerbose;
          continue;
        }

        if (s.Equals("--nonumbers") || s.Equals("-nn")) {
          VirtualEditor.DefaultShowLineNumbers = false;
          kernel.ShowLineNumbers = VirtualEditor.DefaultShowLineNumbers;
          continue;
        }

        if (s.Equals("--workers") || s.Equals("-wk")) {
          int numWorkers = GetIntArg(args,++i,"workers","num");
          // GetIntArg already rejected non-numbers. This rejects zero and negatives, so worker
          // counts start at 1.
          if (numWorkers < 1)
            Exit("{0}: Number of workers must be a positive integer.",CommandKernel.CommandName,numWorkers);
          VirtualDocument.DefaultWorkerThreads = numWorkers;
          continue;
        }

        if (s.Equals("--version") || s.Equals("-vn")) {
          // Exit throws, so no continue is needed and any arguments after this are ignored.
          Exit("IEngine {0}",kernel.GetEngineVersion());
        }

        if (s.Equals("--metadata") || s.Equals("-md")) {
          Exit("{0} (IEngine {1}) runtime metadata:\n{2}",
               CommandKernel.CommandName, kernel.GetEngineVersion(),
               CommandUtils.EnvironmentMetadata(" "));
        }

        if (s.Equals("--timeout") || s.Equals("-t")) {
          string actionSymbol = GetArg(args,++i,"timeout","action");
          // The value is compared case-insensitively and must be one of the four listed actions.
          // Otherwise the run stops before the kernel is updated.
          forTest = actionSymbol.ToLower();
          if (forTest=="announce")
            VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Announce;
          else if (forTest=="debug")
            VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Debug;
          else if (forTest=="error")
            VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Error;
          else if (forTest=="ignore")
            VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Ignore;
          else
            Exit("{0}: Timeout action must be one of Announce, Debug, Error, or Ignore.",CommandKernel.CommandName);
          kernel.TimeoutMode = VirtualEditor.DefaultTimeoutMode;
          continue;
        }

        // Next two options are for internal use only

        if (s.Equals("--MD5") || s.Equals("--md5")) {
          // Exit(string) prints the text verbatim rather than as a format string, so braces in the
          // output are not treated as placeholders.
          Exit(CommandUtils.AssemblyMD5(petrock));
        }

        if (s.Equals("--release")) {
          Exit(CommandUtils.NewAssemblyRelease(petrock));
        }

        if (s.Equals("--help") || s.Equals("-h") || s.Equals("-?") || s.Equals("--xhelp")) {
          // --xhelp prints the same list plus the lines guarded by hidden.
          bool hidden = s.Equals("--xhelp");
          Say(CommandKernel.CommandName + " command-line arguments are filenames of scripts,");
          Say("or else they are options controlling the " + CommandKernel.CommandName + " program:");
          Say("");
          Say(" { -ad  | --appData      } data    Specifies application data.");
          Say(" { -ap  | --assemblyPath } path    Specifies location of assemblies.");
          if (hidden)
            Say(" { -cb  | --callbacks    }         Show debug trace of engine callback events.");
          Say(" { -cr  | --copyRoot     } path    Sets the base path copied snapshots.");
          Say(" { -cu  | --culture      } spec    Sets the culture for this session.");
          if (hidden)
            Say(" { -b   | --batch        }         Batch mode (not interactive). Use with -e.");
          Say(" { -dt  | --dateTime     } spec    Record test at indicated time.");
          Say("                                   e.g., 'now' or 'yyyy-mm-dd hh:mm:ss'");
          Say(" { -e   | --eval         } expr    Evaluates expr (in default input mode).");
          Say(" { -enb | --enable       } tags    Enables disabled tests with indicated tags.");
          Say(" {        --filter       } suffix  Sets suffix to filter wildcard filenames by.");
          if (hidden)
            Say(" { -h   | --help    | -? }         Shows the information you're reading.");
          Say(" {        --hurry        }         Stops early if doc status less than --level.");
          Say(" { -i   | --interactive  }         Interactive mode (default when no files).");
          Say(" { -l   | --log          }         Create an html log (no longer the default).");
          Say(" { -lv  | --level        } flags   Specifies tests required to pass.");
          Say("                                   Separate flags with commas (but no spaces).");
          Say("                                   Default: {0}",Misc.StringUtils.StringSubstitute(kernel.Level.ToString(),", ",","));
          Say(" { -mc  | --Mathcad      }         Sets default input mode to Mathcad.");
          Say("                                   (This mode is presently UNSUPPORTED.)");
          if (hidden)
            Say(" { -mce | --mcEval       } mcExpr  Like --eval, but expr is in MRL syntax.");
          if (hidden)
            Say(" { -mcr | --mcRL         } mcExpr  Show RL for an expr in MRL syntax.");
          if (hidden)
            Say(" { -mcx | --mcXML        } mcExpr  Show XML for an expr in MRL syntax.");
          Say(" { -md  | --metadata     }         Show version & environmental info, then exit.");
          Say(" {        --md5          }         Show md5 signature only, then exit.");
          if (hidden)
            Say(" { -mue | --muEval       } muExpr  Like --eval, but expr is in MuPAD syntax.");
          if (hidden)
            Say(" { -mur | --muRL         } muExpr  Show RL for an expr in MuPAD syntax.");
          if (hidden)
            Say(" { -mux | --muXML        } muExpr  Show XML for an expr in MuPAD syntax.");
          if (hidden)
            Say(" { -n   | --name         } name    Names this engine app.");
          Say(" { -nl  | --nolog        }         Don't create an html log (now the default).");
          Say(" { -nn  | --nonumbers    }         Don't show line numbers with error messages.");
          Say(" { -op  | --outPath      } path    Output to path (relative to working dir),");
          Say("                                   with '{0}' replaced by 'YYYYMMDDHHMMSS'.",s_DateTimePlacementMarker);
          Say(" { -ov  | --overview } bool        Controls whether an overview gets written at all.");
          Say(" { -ovn | --overviewName } name    Output overview to file with given name.");
          Say(" { -ovp | --overviewPath } path    Output overview to path.");
          Say(" { -ovs | --overviewSubdirs }      Enables subdir-style output using dateTime.");
          Say("                                   if --dateTime given.");
          if (hidden)
            Say(" { -pp  | --pprint       } exp     Specifies pretty-print the given expression.");
          if (hidden)
            Say(" { -p   | --prompt       } text    Specifies prompt for this engine app.");
          if (hidden)
            Say(" {      | --quiet        }         Suppresses prompting, greetings, etc.");
          Say(" { -r   | --recursive    }         Search recursively for input scripts.");
          if (hidden)
            Say(" { -ra  | --resetAssumptions } bool Causes assumptions to be reset at end of every script");
          Say(" { -rl  | --RL           }         Sets default input mode to RL.");
          if (hidden)
            Say(" { -rle | --RLeval       } rlExpr  Like --eval, but expr is in RL syntax.");
          Say(" { -sr  | --sourceRoot   } path    Sets the base path for test sources.");
          Say(" { --symbolics } symbolic_engine   Sets the symbolic engine.");
          Say(" { -t   | --timeout      } action  Sets timeout action to Ignore or Error.");
          Say(" { -ue  | --userEfi      } bool    Enables or disable user efis.");
          Say(" { -vb  | --verbose      }         Verbose mode (normally off for scripts).");
          Say(" { -vn  | --version      }         Show release version info only, then exit.");
          Say(" { -wk  | --workers      } num     Use num threads per document (default 1).");
          Say("");
          Say("If there are no scripts, or if interactive mode is selected,");
          Say(CommandKernel.CommandName + " enters an interactive read-eval-print loop");
          Say("after processing command line arguments.");
          Say("");
          Say("Good luck!");
          // Help always ends the run, so options and files after it are not processed.
          Exit();
        }

        // Anything starting with '-' that reached this point matched no option. An empty argument
        // is rejected the same way before s[0] is read.
        if (s.Length==0 || s[0].Equals('-'))
          return CommandKernel.CommandName + ": Unknown command line argument: " + s;

        // Every file argument overwrites the shared base directory with whatever MatchFiles leaves
        // in baseDir.
        string[] filenames = CommandUtils.MatchFiles(s, ref baseDir, kernel.Recursive);
        VirtualEditor.DefaultBaseDir = baseDir;
        kernel.BaseDir = baseDir;
        // Counted even when nothing matches, so the warning after the loop can tell "named but
        // unmatched" apart from "nothing named".
        ++param_FilesNamed;
        if (filenames.Length==0) {
          // The presence of '*' only chooses between a warning and a note. Neither stops the run.
          if (s.IndexOf("*") < 0)
            Say("Warning: No such file: {0}",s);
          else
            Say("Note: No wildcard files matched: {0}",s);
        }
        else if (kernel.Verbose)
          Console.WriteLine("Requiring: {0}",kernel.Level);
        foreach (string f in filenames) {
          // A name exactly equal to the argument bypasses the filter, so an explicitly named file
          // is always kept. Wildcard matches must end with param_Filter.
          if (f.EndsWith(param_Filter) || f.Equals(s)) {
            // forTest is reused to receive the failure text. It is queued only when creation
            // returns null.
            TestScript ts = TestScript.TryCreateFromFile(out forTest,kernel,f);
            if (ts != null)
              param_TestScripts.Enqueue(ts);
            else
              param_ScriptCreationFailures.Enqueue(forTest);
          }
        }
      }

      // The requests of --eval, --RLeval, --mcEval and --muEval run once the arguments are read.
      kernel.ProcessRequests();
      // Plural "s" is added unless exactly one file argument was given.
      if (param_FilesNamed > 0 && param_TestScripts.Count==0)
        Say("Warning: No files matched the file name{0} given.",(param_FilesNamed==1)?"":"s");
      if (param_FilesNamed==0 && prettyPrint)
        throw new DoneQuietlyException();
      // Enter interactive mode?
      if (param_FilesNamed==0 || kernel.BatchMode==false) {
        // With nothing but the interactive script to run, the caller is told not to show a
        // summary.
        if (param_TestScripts.Count==0)
          param_ShowSummary = false;
        TestScript ts = TestScript.TryCreateInteractively(out forTest,kernel);
        if (ts != null)
          param_TestScripts.Enqueue(ts);
        else
          return string.Format("{0}: {1}",CommandKernel.CommandName,forTest);
      }
      return "";
    }

    #endregion

    #region Executive output methods
    /// <summary>
    /// Plain line output. Unlike the formatted overload, braces in s are printed literally.
    /// </summary>
    static void Say(string s) {
      Console.WriteLine(s);
    }
    static void Say(string fmt, params object[] objs) {
      Console.WriteLine(string.Format(fmt,objs));
    }
    /// <summary>
    /// Every Exit overload ends by throwing DoneQuietlyException, so code after an Exit call in
    /// Process never runs.
    /// </summary>
    static void Exit() {
      throw new DoneQuietlyException();
    }
    static void Exit(string s) {
      Console.WriteLine(s);
      Exit();
    }
    /// <summary>
    /// The text is formatted with string.Format, so literal braces in fmt must be doubled.
    /// </summary>
    static void Exit(string fmt, params object[] objs) {
      Console.WriteLine(string.Format(fmt,objs));
      Exit();
    }
    #endregion
  }
}
