/*
 * Static helpers shared by command handlers. A static constructor records host and OS facts once,
 * and EnvironmentMetadata later formats them. Other helpers parse and format durations, tag lists,
 * paths and test literals, and map an assembly's MD5 to a release number through a sidecar text
 * file. A single process-wide engine factory is created lazily and hands out engines until
 * OnExitInstance disposes it. Result helpers read reserved dictionary keys such as "%result",
 * "%time", "%labels" and "%errors" to render values, matrices, timings and AppException chains as
 * text; ErrorsInfo and SelectError walk error chains by the same rule, so their counts and indices
 * agree.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Text;
using System.Web.UI;
using System.Xml;

using Engine.Misc;
using EfiSymbolicsEmitter;

using Mathcad.Automation;
using Mpl.Run;

namespace Engine.Command
{
    /// <summary>
    /// All members are static, so the cached factory and the fields filled by the static
    /// constructor are shared by every caller in the process.
    /// </summary>
    public class CommandUtils
    {
        /// <summary>
        /// Chooses which AppException field ToErrDataString reports: Handle gives an 8-digit hex
        /// value, while Region and Tag give at least 4 hex digits.
        /// </summary>
        public enum ETagType { Handle, Tag, Region };

        /// <summary>
        /// These system-description fields are filled once by the static constructor and are only
        /// read afterwards, through the properties below.
        /// </summary>
        private static string s_ComputerHostName;
        private static string s_ComputerUserName;
        private static string s_OperatingSystemVersionName;
        private static string s_OperatingSystemServicePack;
        private static string s_OperatingSystemAddressType;
        private static string s_OperatingSystemProcessType;
        private static string s_ProcessorArchitecture;
        /// <summary>
        /// Both forward and backward slashes count as folder separators, so the path helpers accept
        /// either style.
        /// </summary>
        public static char[] s_Slashes = { '/', '\\' };
        private static char[] s_DirectorySeparators = { '\\', '/' };
        /// <summary>
        /// IsExitRequest matches against these with exact, case-sensitive comparison, so "Quit" or
        /// " q" is not an exit request.
        /// </summary>
        private static string[] s_ExitRequests =
            {
                "q",
                "quit", "(quit)",
                "exit", "(exit)",
                "xit",
            };

        /// <summary>
        /// Cached singletons for EngineFactoryFactory and EngineFactory; null means not yet
        /// created, or, for s_Factory, already disposed by OnExitInstance.
        /// </summary>
        private static IFactoryFactory s_FactoryFactory = null;
        private static IFactory s_Factory = null;
        /// <summary>
        /// Only space and tab count here; ToTestLiteral leaves strings containing other whitespace,
        /// such as newlines, unquoted.
        /// </summary>
        private static char[] s_WhitespaceArray = { ' ', '\t' };

        public static string OperatingSystemVersionName
        {
            get { return s_OperatingSystemVersionName; }
        }
        public static string OperatingSystemServicePack
        {
            get { return s_OperatingSystemServicePack; }
        }
        public static string OperatingSystemAddressType
        {
            get { return s_OperatingSystemAddressType; }
        }
        public static string OperatingSystemProcessType
        {
            get { return s_OperatingSystemProcessType; }
        }
        public static string ProcessorArchitecture
        {
            get { return s_ProcessorArchitecture; }
        }
        public static string ComputerHostName
        {
            get { return s_ComputerHostName; }
        }
        public static string ComputerUserName
        {
            get { return s_ComputerUserName; }
        }

        /// <summary>
        /// Any exception escaping a static constructor would make every later use of CommandUtils
        /// throw TypeInitializationException, so each registry or environment lookup is wrapped in
        /// its own try/catch.
        /// </summary>
        static CommandUtils()
        {
            System.OperatingSystem os = System.Environment.OSVersion;
            bool has_service_pack;

            // Example, with the ProductName value written as P: "Microsoft Windows NT 6.1.7601
            // Service Pack 1" loses the service-pack suffix, then the "Microsoft Windows " prefix,
            // and becomes "P (NT 6.1.7601), Service Pack 1".
            CommandUtils.s_OperatingSystemVersionName = os.ToString();

            s_OperatingSystemServicePack = os.ServicePack;
            // ServicePack is empty when no service pack is installed; the flag is kept because the
            // suffix is removed here and appended again at the end.
            has_service_pack = s_OperatingSystemServicePack.Length > 0;
            if (has_service_pack)
            {
                // The suffix is removed only when the OS string actually ends with it, and the
                // whitespace left in front is trimmed, so the final text has a single ", " before
                // the service pack.
                if (s_OperatingSystemVersionName.EndsWith(s_OperatingSystemServicePack))
                {
                    s_OperatingSystemVersionName =
                        s_OperatingSystemVersionName.Substring(0,
                            (s_OperatingSystemVersionName.Length
                             - s_OperatingSystemServicePack.Length)).TrimEnd(Misc.StringUtils.Whitespace);
                }
            }

            // Registry.GetValue returns the supplied default "Unknown" when the value is absent; a
            // failed read leaves the name as built so far.
            try
            {
                string product =
                    (string)
                    Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion",
                                      "ProductName", "Unknown");
                // The prefix is dropped because the product name placed in front of the
                // parentheses already names the platform.
                string win = "Microsoft Windows ";
                if (s_OperatingSystemVersionName.StartsWith(win))
                {
                    s_OperatingSystemVersionName = s_OperatingSystemVersionName.Substring(win.Length);
                }
                s_OperatingSystemVersionName = string.Format("{0} ({1})", product, s_OperatingSystemVersionName);
            }
            catch (Exception)
            {
            }

            // Appended after the product name is added, so the service pack ends up last, after
            // the parenthesised version.
            if (has_service_pack)
            {
                s_OperatingSystemVersionName = string.Format("{0}, {1}", s_OperatingSystemVersionName,
                                                             s_OperatingSystemServicePack);
            }

            // Whether the OS is 64-bit and whether this process is 64-bit are recorded separately,
            // because a 32-bit process can run on a 64-bit OS.
            s_OperatingSystemAddressType = Environment.Is64BitOperatingSystem
                                               ? "64-bit operating system"
                                               : "32-bit operating system";
            s_OperatingSystemProcessType = Environment.Is64BitProcess ? "64-bit process" : "32-bit process";

            s_ProcessorArchitecture = "unknown";
            // Each variable is read inside its own try block, so a failure reading one leaves the
            // others unaffected.
            try
            {
                s_ProcessorArchitecture = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            }
            catch (Exception)
            {
            }

            s_ComputerHostName = "localhost";
            try
            {
                s_ComputerHostName = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
            }
            catch (Exception)
            {
            }

            s_ComputerUserName = "user";
            try
            {
                s_ComputerUserName = System.Environment.GetEnvironmentVariable("USERNAME");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses a single space as the line prefix.
        /// </summary>
        public static string EnvironmentMetadata()
        {
            return EnvironmentMetadata(" ");
        }

        /// <summary>
        /// Emits one "label: value" line per fact, each starting with prefix and ending with "\n".
        /// The working directory is read at call time rather than cached, so it reflects any
        /// directory change made since startup.
        /// </summary>
        public static string EnvironmentMetadata(string prefix)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}Host:           {1}\n", prefix, ComputerHostName);
            sb.AppendFormat("{0}User:           {1}\n", prefix, ComputerUserName);
            sb.AppendFormat("{0}Architecture:   {1}\n", prefix, ProcessorArchitecture);
            sb.AppendFormat("{0}OS Version:     {1}\n", prefix, OperatingSystemVersionName);
            sb.AppendFormat("{0}OS Addressing:  {1}\n", prefix, OperatingSystemAddressType);
            sb.AppendFormat("{0}Launched As:    {1}\n", prefix, OperatingSystemProcessType);
            sb.AppendFormat("{0}Launched From:  {1}\n", prefix, Directory.GetCurrentDirectory());
            return sb.ToString();
        }

        /// <summary>
        /// Returns false, with n set to -1, for any input that makes ParseMilliseconds throw: an
        /// unknown unit, no leading digits, a digit run too large for Int32, or a null string.
        /// </summary>
        public static bool TryParseMilliseconds(string s, out int n)
        {
            n = -1;
            try
            {
                n = ParseMilliseconds(s);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the leading decimal digits as a count and the rest as a unit suffix. Example:
        /// "1500" gives 1500, "2s" gives 2000, "3min" gives 180000, and "forever" gives -1.
        /// </summary>
        public static int ParseMilliseconds(string s)
        {
            int i;
            int m;
            string units;

            // The -1 sentinel for "forever" matches what Milliseconds prints back as "forever".
            if (s.Equals("forever")) return -1;

            i = 0;
            // Stops at the first non-digit, so a sign or leading space leaves i at 0.
            for (int e = s.Length; i < e; i++)
            {
                if (!Char.IsDigit(s[i])) break;
            }
            // With no leading digits the substring is empty and Int32.Parse throws, so "ms" alone
            // and "-5s" are both rejected.
            m = Int32.Parse(s.Substring(0, i), CultureInfo.InvariantCulture);
            units = s.Substring(i);

            // Unit matching is exact and case-sensitive: "S", "secs" or "5 s" (with a space) reach
            // the final throw.
            if (units == "" || units == "ms" || units == "msec")
            {
                return m;
            }
            else if (units == "s" || units == "sec")
            {
                return m * 1000;
            }
            else if (units == "m" || units == "min")
            {
                return m * 1000 * 60;
            }
            else
            {
                throw new Exception(string.Format("Unknown time format: {0}", s));
            }
        }

        /// <summary>
        /// Picks the largest unit that divides n exactly, so the output parses back to the same
        /// number through ParseMilliseconds. Example: 180000 gives "3min", 2000 gives "2sec", 1500
        /// gives "1500msec", and 0 gives "0min".
        /// </summary>
        public static string Milliseconds(int n)
        {
            if (n == -1) return "forever";

            // The minute test runs first because every whole number of minutes is also a whole
            // number of seconds.
            int r = n % (1000 * 60);
            if (r == 0)
            {
                return string.Format("{0}min", n / (1000 * 60));
            }

            r = n % (1000);
            if (r == 0)
            {
                return string.Format("{0}sec", n / 1000);
            }

            return string.Format("{0}msec", n);
        }

        /// <summary>
        /// Splits on commas and trims each piece, but keeps empty pieces: "a, b,,c" gives
        /// ["a","b","","c"] and an empty string gives [""].
        /// </summary>
        public static List<string> ParseTags(string tagNames)
        {
            List<string> res = new List<string>();
            foreach (string s in tagNames.Split(','))
            {
                string n = s.Trim();
                res.Add(n);
            }
            return res;
        }

        /// <summary>
        /// Keeps everything up to and including the last slash: "C:\dir\f.txt" gives "C:\dir\". A
        /// name without any slash gives "", not the current directory.
        /// </summary>
        public static string FilenameFolder(string filename)
        {
            if (filename == null || filename == "") return "";

            int n = filename.LastIndexOfAny(s_Slashes);
            if (n >= 0) return filename.Substring(0, n + 1);
            return "";
        }

        /// <summary>
        /// Keeps everything after the last slash: "C:\dir\f.txt" gives "f.txt". A name without a
        /// slash is returned whole, and a trailing slash gives "".
        /// </summary>
        public static string FilenameName(string filename)
        {
            if (filename == null || filename == "") return "";

            int n = filename.LastIndexOfAny(s_Slashes);
            if (n >= 0) return filename.Substring(n + 1);
            return filename;
        }

        /// <summary>
        /// Ensures the path ends in a separator, adding a backslash when it does not: "C:\dir"
        /// gives "C:\dir\", while "C:\dir/" is returned unchanged.
        /// </summary>
        public static string FolderFilename(string filename)
        {
            if (filename == null || filename == "") return "";

            // LastIndexOfAny returns -1 when there is no slash, and -1 equals Length - 1 only for
            // an empty string, which is already handled above.
            if (filename.LastIndexOfAny(s_Slashes) == filename.Length - 1) return filename;

            return string.Format("{0}\\", filename);
        }

        /// <summary>
        /// Places a bare file name in the folder of default_filename. Example: ("out.txt",
        /// "C:\dir\in.txt") gives "C:\dir\out.txt", and a null given_name gives just "C:\dir\".
        /// </summary>
        public static string MergeFilenames(string given_name, string default_filename)
        {
            string gn = given_name == null ? "" : given_name;
            if (default_filename == null || default_filename == "") return gn;
            // Any slash in the given name means it already carries its own folder, so it is used
            // as is, even if it is relative.
            if (gn.IndexOfAny(s_Slashes) >= 0) return gn;

            return string.Format("{0}{1}", FilenameFolder(default_filename), gn);
        }

        public static string AssemblyFileFolder()
        {
            return AssemblyFileFolder(System.Reflection.Assembly.GetExecutingAssembly());
        }
        /// <summary>
        /// The object overloads resolve the assembly that defines obj's runtime type, not the
        /// caller's assembly; obj must not be null.
        /// </summary>
        public static string AssemblyFileFolder(object obj)
        {
            return AssemblyFileFolder(obj.GetType().Assembly);
        }
        public static string AssemblyFileFolder(Assembly assembly)
        {
            return FilenameFolder(AssemblyFileName(assembly));
        }

        public static string AssemblyFileName()
        {
            return AssemblyFileName(System.Reflection.Assembly.GetExecutingAssembly());
        }
        public static string AssemblyFileName(object obj)
        {
            return AssemblyFileName(obj.GetType().Assembly);
        }
        /// <summary>
        /// CodeBase is a file URI string; Uri.LocalPath turns it back into a local path with
        /// platform separators, which FilenameFolder can then split.
        /// </summary>
        public static string AssemblyFileName(Assembly assembly)
        {
            return new Uri(assembly.CodeBase).LocalPath;
        }

        public static string AssemblyRelease(object obj)
        {
            return AssemblyRelease(obj.GetType().Assembly);
        }
        public static string AssemblyRelease()
        {
            return AssemblyRelease(System.Reflection.Assembly.GetExecutingAssembly());
        }
        public static string AssemblyRelease(Assembly assembly)
        {
            string best;
            return AssemblyRelease(assembly, out best);
        }
        public static string AssemblyRelease(Assembly assembly, out string best)
        {
            best = null;

            string name = AssemblyFileName(assembly);
            // Only ".exe" is removed, so a library at "x.dll" uses "x.dll.releases.txt" while
            // "x.exe" uses "x.releases.txt".
            if (name.EndsWith(".exe")) name = name.Substring(0, name.Length - 4);
            name += ".releases.txt";

            if (File.Exists(name))
            {
                using (StreamReader reader = new StreamReader(name))
                {
                    // The hash is computed once, before the loop, rather than once per line.
                    string req_md5 = CommandUtils.AssemblyMD5(assembly);
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine().Trim();
                        if (line.Length > 0)
                        {
                            // Lines without a space are skipped entirely and do not update best.
                            int i = line.IndexOf(' ');
                            if (i >= 0)
                            {
                                string release = line.Substring(i).Trim();
                                if (req_md5.Equals(line.Substring(0, i)))
                                {
                                    return release;
                                }
                                // Still set on the matched line, but the return above exits first;
                                // in practice best ends as the release from the last line read
                                // without a match.
                                best = release;
                            }
                        }
                    }
                }
            }
            else
            {
                // A missing sidecar returns straight away with best still null, which makes
                // NewAssemblyRelease report failure.
                return string.Format("Unknown ({0} is missing).", name);
            }
            // Reached only when the file exists but no line carries this assembly's hash.
            if (best != null)
            {
                return string.Format("Unknown (but believed later than {0})", best);
            }
            return "Unknown";
        }
        public static string NewAssemblyRelease(object obj)
        {
            return NewAssemblyRelease(obj.GetType().Assembly);
        }
        public static string NewAssemblyRelease()
        {
            return NewAssemblyRelease(System.Reflection.Assembly.GetExecutingAssembly());
        }
        /// <summary>
        /// Registers the current build as release previous+1. It refuses when the hash is already
        /// listed with a numeric release, or when the last listed release is not an integer
        /// (including when the file is missing). Example: the last line is "&lt;md5&gt; 41" and
        /// this hash is not listed, so "&lt;this md5&gt; 42" is appended and "42" is returned.
        /// </summary>
        public static string NewAssemblyRelease(Assembly assembly)
        {
            string filename = AssemblyFileName(assembly);
            if (filename.EndsWith(".exe")) filename = filename.Substring(0, filename.Length - 4);
            filename += ".releases.txt";

            string previous_release;
            string latest_release = AssemblyRelease(assembly, out previous_release);

            int latest;
            // A matched release comes back as the bare release text; the "Unknown ..." messages
            // never parse as integers, so only a real match stops here.
            if (int.TryParse(latest_release, out latest))
            {
                return string.Format("Already released as version {0}.", latest_release);
            }

            int previous;
            // int.TryParse of a null previous release returns false, covering both a missing file
            // and a file with no well-formed lines.
            if (!int.TryParse(previous_release, out previous))
            {
                return string.Format("Failed. Version is still {0}", latest_release);
            }

            int new_release = previous + 1;
            // The second argument true opens the file in append mode, so existing lines are kept
            // and the new line goes last, where the next call will take it as the previous
            // release.
            using (StreamWriter writer = new StreamWriter(filename, true))
            {
                writer.WriteLine("{0} {1}", AssemblyMD5(assembly), new_release);
            }

            // Re-reads the file, which now holds a matching line, so the newly written release
            // number is returned through the normal lookup.
            return AssemblyRelease(assembly);
        }

        public static string AssemblyMD5(object obj)
        {
            return AssemblyMD5(obj.GetType().Assembly);
        }
        public static string AssemblyMD5()
        {
            return AssemblyMD5(System.Reflection.Assembly.GetExecutingAssembly());
        }
        /// <summary>
        /// System.Security.Policy.Hash gives the 16-byte MD5 of the assembly; each byte becomes two
        /// lowercase hex digits, giving the 32-character key used in the releases file.
        /// </summary>
        public static string AssemblyMD5(Assembly assembly)
        {
            Hash h = new Hash(assembly);
            byte[] md5 = h.MD5;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits the pattern at its last separator into a folder and a wildcard part, and reports
        /// the folder through fdir. Example: "C:\logs\*.txt" sets fdir to "C:\logs\" and searches
        /// "*.txt"; "*.txt" alone searches the current directory.
        /// </summary>
        public static string[] MatchFiles(string pattern, ref string fdir, bool recursive)
        {
            int slash = pattern.LastIndexOfAny(s_DirectorySeparators);
            string file_part;
            if (slash < 0)
            {
                fdir = Directory.GetCurrentDirectory();
                file_part = pattern;
            }
            else
            {
                fdir = pattern.Substring(0, slash + 1);
                file_part = pattern.Substring(slash + 1);
            }

            return Directory.GetFiles(fdir, file_part, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Compares the whole request exactly, so callers must trim input first; a null request
        /// throws from the Equals call.
        /// </summary>
        public static bool IsExitRequest(string request)
        {
            foreach (string req in s_ExitRequests)
            {
                if (request.Equals(req)) return true;
            }
            return false;
        }

        /// <summary>
        /// Created once and given the assembly path only on that first call; later calls return the
        /// cached instance and ignore their argument.
        /// </summary>
        private static IFactoryFactory EngineFactoryFactory(string assembly_path)
        {
            if (s_FactoryFactory == null)
            {
                s_FactoryFactory = new Factory();
                s_FactoryFactory.AppendPath(assembly_path);
            }
            return s_FactoryFactory;
        }
        /// <summary>
        /// Lazily builds the shared factory from the factory-factory and initializes it with
        /// app_data. Arguments passed after creation are ignored until OnExitInstance clears the
        /// cache.
        /// </summary>
        public static IFactory EngineFactory(string assembly_path, string app_data)
        {
            if (s_Factory == null)
            {
                s_Factory = EngineFactoryFactory(assembly_path).NewFactory();
                s_Factory.Initialize(app_data);

                // Set once, right after Initialize, before any engine is requested from this
                // factory.
                s_Factory.WorkerStackSize = 10000000;
            }
            return s_Factory;
        }
        public static IEngine NewEngine(string assembly_path, string app_data)
        {
            IFactory factory = EngineFactory(assembly_path, app_data);
            return factory.NewEngine();
        }

        /// <summary>
        /// Disposes and clears only the factory; the cached factory-factory stays, so a later
        /// EngineFactory call builds a fresh factory from it with the new app_data.
        /// </summary>
        public static void OnExitInstance()
        {
            if (s_Factory != null)
            {
                s_Factory.Dispose();
                s_Factory = null;
            }
        }

        /// <summary>
        /// Finds the first expression in rl, requires it to be a parenthesised list, and classifies
        /// it by its operator token. spos returns the operator's start, just after the '('. Every
        /// parse failure gives Inert.
        /// </summary>
        public static RegionClassification ClassifyRegion(string rl, out int spos)
        {
            int epos = 0;

            spos = 0;

            if (!LispUtils.findExpressionStart(rl, ref spos))
            {
                return RegionClassification.Inert;
            }

            // A leading atom or string, as opposed to a list, cannot carry an operator, so it is
            // treated as inert.
            if (rl[spos] != '(')
            {
                return RegionClassification.Inert;
            }

            // Skips the '(' so the scan reads the operator token itself.
            spos = spos + 1;

            if (!LispUtils.scanExpression(rl, ref spos, out epos))
            {
                return RegionClassification.Inert;
            }

            // epos comes from scanExpression as the end of the operator, so the substring is the
            // operator text; in "(define x 1)" it is "define".
            string oper = rl.Substring(spos, epos - spos);

            return ClassifyRegionOperator(oper);
        }
        public static RegionClassification ClassifyRegion(string rl)
        {
            int spos;

            return CommandUtils.ClassifyRegion(rl, out spos);
        }

        /// <summary>
        /// Wraps rl in "(eval ...)" when its classification has the Inert bit set, and otherwise
        /// returns it unchanged. Example: "(+ 1 2)" becomes "(eval (+ 1 2))", while "(eval x)" and
        /// "(define x 1)" are left alone.
        /// </summary>
        public static string AffixEval(string rl)
        {
            string result;

            int spos;

            RegionClassification cr = CommandUtils.ClassifyRegion(rl, out spos);
            if ((cr & RegionClassification.Inert) != 0)
            {
                result = AffixSimpleEval(rl);
            }
            else
            {
                result = rl;
            }

            return result;
        }

        /// <summary>
        /// Matches by prefix, not whole word, so "evaluate" counts as Evaluation and "defines" as
        /// Definition. Any other operator is Inert.
        /// </summary>
        private static RegionClassification ClassifyRegionOperator(string oper)
        {
            RegionClassification result;
            if (oper.StartsWith("eval"))
            {
                result = RegionClassification.Evaluation;
            }
            else if (oper.StartsWith("fragment"))
            {
                result = RegionClassification.Fragment;
            }
            else if (oper.StartsWith("define")
                     || oper.StartsWith("undefine")
                     || oper.StartsWith("global")
                     || oper.StartsWith("%define")
                     || oper.StartsWith("%undefine")
                )
            {
                result = RegionClassification.Definition;
            }
            else
            {
                result = RegionClassification.Inert;
            }
            return result;
        }

        private static string AffixEvalLossage(string rl, int spos, int epos)
        {
            return AffixSimpleEval(rl);
        }

        /// <summary>
        /// Wraps the text without inspecting it.
        /// </summary>
        private static string AffixSimpleEval(string rl)
        {
            return string.Format("(eval {0})", rl);
        }

        /// <summary>
        /// RL input passes through unchanged; MuPad and Mathcad input are converted by
        /// values.showRL and values.mcshowRL and then cast to string. Any other mode throws.
        /// </summary>
        public static string ToRL(string user_string, InputModeName mode)
        {
            string rl = user_string;
            switch (mode)
            {
                case InputModeName.MuPad:
                    rl = (string)values.showRL(user_string);
                    break;
                case InputModeName.Mathcad:
                    rl = (string)values.mcshowRL(user_string);
                    break;
                case InputModeName.RL:
                    break;
                default:
                    throw BadInputMode(mode);
            }
            return rl;
        }
        /// <summary>
        /// Untyped entry point: null gives NO_TIME, a dictionary goes to the typed overload, and
        /// any other object gives INTERNAL_ERROR.
        /// </summary>
        public static string ToExecutionTimeString(Object obj, double calibration)
        {
            string s;
            if (obj == null)
            {
                s = s_NoTime;
            }
            else if (obj is IDictionary)
            {
                s = ToExecutionTimeString((IDictionary)obj, calibration);
            }
            else
            {
                s = s_InternalError;
            }
            return s;
        }

        public static string ToLabelsMappingString(Object obj)
        {
            string s;
            if (obj == null)
            {
                s = s_NoHandle;
            }
            else if (obj is IDictionary)
            {
                s = ToLabelsMappingString((IDictionary)obj);
            }
            else
            {
                s = s_InternalError;
            }
            return s;
        }

        /// <summary>
        /// Used by List.Sort; keys are cast to string, so a non-string label key throws during the
        /// sort.
        /// </summary>
        private static int CompareKeys(
            DictionaryEntry e1,
            DictionaryEntry e2)
        {
            return ((string)e1.Key).CompareTo((string)e2.Key);
        }

        /// <summary>
        /// Reads the "%time" entry and divides it by calibration. Example: a time of 0.5 with
        /// calibration 0.25 gives "2".
        /// </summary>
        public static string ToExecutionTimeString(IDictionary result_dict, double calibration)
        {
            if (result_dict == null) return s_NoHandle;

            Object exec_time_val = result_dict["%time"];
            if (exec_time_val == null)
            {
                return s_NoTime;
            }
            double exec_time = (double)exec_time_val;
            // The entry must be a boxed double for the unboxing cast; the quotient is formatted
            // with the current culture.
            return (exec_time / calibration).ToString();
        }

        /// <summary>
        /// Renders "%labels" as one line per label, sorted by key, as "key v1,v2", with no trailing
        /// newline. Example: {b:["x"], a:["1","2"]} gives "a 1,2" and then "b x". An empty label
        /// dictionary gives "".
        /// </summary>
        public static string ToLabelsMappingString(IDictionary result_dict)
        {
            if (result_dict == null) return s_NoHandle;

            Object labels_metadata = result_dict["%labels"];
            // no labels
            if (labels_metadata == null)
            {
                return s_NoLabels;
            }
            else
            {
                IDictionary ldict = (IDictionary)labels_metadata;
                List<DictionaryEntry> esdict = new List<DictionaryEntry>();
                foreach (DictionaryEntry e in ldict)
                {
                    esdict.Add(e);
                }
                // Entries are copied into a list because a non-generic IDictionary has no defined
                // order; sorting gives stable output across runs.
                esdict.Sort(CompareKeys);
                StringBuilder sb = new StringBuilder();
                bool fBefore = true;
                foreach(DictionaryEntry e in esdict)
                {
                    if (!fBefore) sb.AppendLine();
                    string k = (string)e.Key;
                    string r = string.Join(",", (string[])e.Value);
                    sb.Append(k);
                    sb.Append(" ");
                    sb.Append(r);
                    fBefore = false;
                }
                string s = sb.ToString();
                return s;
            }
        }

        public static string ToErrTagString(Exception e)
        {
            return ToErrDataString(e, ETagType.Handle);
        }
        public static string ToErrRegionNumString(Exception e)
        {
            return ToErrDataString(e, ETagType.Region);
        }
        public static string ToErrRegionTagString(Exception e)
        {
            return ToErrDataString(e, ETagType.Tag);
        }
        /// <summary>
        /// Starts from the tag type's "no error" text, which is returned for a null err. A
        /// non-AppException gives NO_ERROR_DATA. An AppException gives the chosen field in hex.
        /// Example: value 0x1A gives "0x001a" as Region or Tag and "0x0000001a" as Handle.
        /// </summary>
        public static string ToErrDataString(Exception err, ETagType tag_type)
        {
            string s;
            switch (tag_type)
            {
                case ETagType.Handle: s = s_NoErrTag; break;
                case ETagType.Region: s = s_NoErrRegionNum; break;
                case ETagType.Tag: s = s_NoErrRegionTag; break;
                default: throw new Exception("Missing case.");
            }

            if (err == null)
            {
                return s;
            }
            else if (err is AppException)
            {
                // The unknown tag type throws in the first switch, so the default here is reached
                // only if the two switches fall out of step.
                bool as_region;
                uint value = 0;

                switch (tag_type)
                {
                    case ETagType.Handle:
                        value = ((AppException)err).Handle;
                        as_region = false;
                        break;
                    case ETagType.Region:
                        value = ((AppException)err).Region;
                        as_region = true;
                        break;
                    case ETagType.Tag:
                        value = ((AppException)err).Tag;
                        as_region = true;
                        break;
                    default: throw new Exception("Missing case.");
                }

                if (as_region)
                {
                    // These look better shortened: 4 digits vs 8.
                    s = string.Format("0x{0:x4}", value);
                }
                else
                {
                    s = string.Format("0x{0:x8}", value);
                }
            }
            else
            {
                s = s_NoErrorData;
            }
            return s;
        }

        /// <summary>
        /// Returns the AppException's Argument in decimal; uint.MaxValue is reported as "-1". Null
        /// or non-AppException errors give NO_ERROR.
        /// </summary>
        public static string ToErrLocString(Exception err)
        {
            if (err == null)
            {
                return s_ErrLoc_NoLoc;
            }

            AppException ae = err as AppException;
            if (ae == null)
            {
                return s_ErrLoc_NoLoc;
            }

            // Checked first because formatting uint.MaxValue would otherwise print 4294967295.
            if (ae.Argument == uint.MaxValue)
            {
                return "-1";
            }

            return string.Format("{0}", ae.Argument);
        }

        public static string ToErrMsgString(Exception err)
        {
            return ToErrMsgString(err, false);
        }

        /// <summary>
        /// The short form keeps only the text before the first tab: "Bad input\tdetail" gives "Bad
        /// input". The long form returns the whole message.
        /// </summary>
        public static string ToErrMsgString(Exception err, bool bLong)
        {
            if (err == null)
            {
                return s_NoError;
            }

            string s = err.Message;
            if (!bLong)
            {
                int it = s.IndexOf('\t');
                if (it >= 0) s = s.Substring(0, it);
            }
            return s;
        }

        /// <summary>
        /// Turns the error's region number back into the region's user alias via the document.
        /// Every failure, including a missing region number or an error thrown by the document, is
        /// rethrown as one RequestFailure that carries the text being parsed.
        /// </summary>
        public static string ToErrRegionNameString(Exception err, IDocument document)
        {
            string s = ToErrRegionNumString(err);
            try
            {
                if (!s.StartsWith("0x"))
                {
                    throw new RequestFailure("Missing 0x");
                }
                // Parses the hex digits after "0x" as UInt16, so "0x001a" gives 26; a region value
                // above 0xFFFF fails here and ends in the catch below.
                int tag = System.UInt16.Parse(s.Substring(2), NumberStyles.HexNumber);
                IRegion rgn = document.ToRegion(tag);

                // A missing region is reported as UNKNOWN_REGION when the tag is 0 and as
                // INTERNAL_REGION for any other tag.
                s = (rgn == null) ? ((tag == 0) ? UnknownRegion : InternalRegion) : rgn.GetUserAlias();
                return s;
            }
            catch (Exception xx)
            {
                // Also catches the "Missing 0x" failure thrown above, so callers see a single
                // exception type whether the error had no region or the lookup failed.
                throw new RequestFailure("Internal mcengtest problem in errreg ({0}):\n{1}", s, xx.Message);
            }
        }

        /// <summary>
        /// A null dictionary, or one without "%errors", passes null on, which produces NO_ERROR.
        /// </summary>
        public static string ErrorsInfoStringFromDictionary(IDictionary dict)
        {
            ICollection errors = 
                dict == null 
                ? null
                : ((ICollection)dict["%errors"]);
            return CommandUtils.ErrorsInfoString(errors);
        }

        /// <summary>
        /// Joins each error's chain depth with commas, as in "2,1,3"; an empty or null collection
        /// gives NO_ERROR rather than "".
        /// </summary>
        public static string ErrorsInfoString(ICollection errors)
        {
            StringBuilder sb = new StringBuilder();
            bool need_comma = false;
            Queue<int> q = ErrorsInfo(errors);
            foreach (int e in q)
            {
                if (need_comma)
                {
                    sb.Append(',');
                }
                sb.AppendFormat("{0}", e);
                need_comma = true;
            }
            return need_comma ? sb.ToString() : CommandUtils.s_NoError;
        }

        /// <summary>
        /// Gives each top-level error's chain depth: the error counts as 1, and the walk goes one
        /// level deeper only while the current exception is an AppException with a non-null inner
        /// exception. Every element must be an Exception, or the foreach cast throws.
        /// </summary>
        public static Queue<int> ErrorsInfo(ICollection errors)
        {
            Queue<int> result = new Queue<int>();
            if (errors == null) return result;

            foreach (Exception err in errors)
            {
                int l = 0;
                Exception x;
                AppException ax;
                // Example: AppException, then AppException, then IOException gives 3, with the
                // IOException counted before the walk stops. A plain Exception with an inner
                // exception counts as 1, because the walk stops at the first non-AppException.
                for (x = err; x != null; x = x.InnerException)
                {
                    l = l + 1;
                    ax = x as AppException;
                    if (ax == null)
                    {
                        break;
                    }
                    if (ax.InnerException == null)
                    {
                        break;
                    }
                }
                result.Enqueue(l);
            }

            return result;
        }

        public static int ErrorsCount(System.Collections.ICollection errors)
        {
            int r = 0;
            Queue<int> q = ErrorsInfo(errors);
            foreach(int e in q)
            {
                r += e;
            }
            return r;
        }

        /// <summary>
        /// Takes the index-th top-level error (0-based), then walks depth levels into its chain by
        /// the same rule as ErrorsInfo, so valid depths run from 0 to that error's ErrorsInfo value
        /// minus one. Out-of-range or negative positions give null.
        /// </summary>
        public static Exception SelectError(ICollection errors, int depth, int index)
        {
            if (errors == null) return null;

            Exception e = null;
            int n = 0;
            foreach (Exception e1 in errors)
            {
                // The post-increment compares the position before advancing, so index 0 selects
                // the first element.
                if (n++ == index)
                {
                    e = e1;
                    break;
                }
            }
            if (e == null) return null;

            n = 0;
            // Depth 0 returns the top-level error itself; stopping at a non-AppException, or at
            // one without an inner exception, keeps deeper levels out of reach, matching the
            // counts from ErrorsInfo.
            for(;e != null; e = e.InnerException)
            {
                if (n++ == depth)
                {
                    return e;
                }
                AppException ax = e as AppException;
                if (ax == null)
                {
                    break;
                }
                if (ax.InnerException == null)
                {
                    break;
                }
            }

            return null;
        }

        public static Exception SelectPrimaryErrorFromDictionary(IDictionary dict)
        {
            return SelectErrorFromDictionary(dict, 0, 0, false);
        }
        /// <summary>
        /// The flag switches the source list from "%errors" to "%errors-new"; the primary error is
        /// index 0, depth 0 of "%errors".
        /// </summary>
        public static Exception SelectErrorFromDictionary(IDictionary dict, int depth, int index, bool bQuoteForXaml)
        {
            if (dict == null) return null;
            string e = bQuoteForXaml ? "%errors-new" : "%errors";
            ICollection errors = (ICollection)dict[e];
            return SelectError(errors, depth, index);
        }

        /// <summary>
        /// An empty string becomes the two-character literal "" so it stays visible; text with a
        /// space or tab is quoted via StringQuote; anything else is returned unchanged.
        /// </summary>
        public static string ToTestLiteral(string str)
        {
            if (str.Length == 0)
            {
                return "\"\"";
            }
            else if (str.IndexOfAny(s_WhitespaceArray) >= 0)
            {
                // Some whitespace in it.  Might be worth quoting.
                return Misc.StringUtils.StringQuote(str);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// A missing "%result" key and a stored null value are treated alike.
        /// </summary>
        public static bool HasNoValue(IDictionary dict)
        {
            if (dict == null) return true;
            if (dict["%result"] == null) return true;
            return false;
        }

        public static string ToDisplayString(IDictionary dict, string key, DisplayModeName mode)
        {
            if (dict == null)
            {
                return s_NullRequest;
            }
            return ToDisplayString(dict[key], mode);
        }
        public static string ToDisplayString(IDictionary dict, DisplayModeName mode)
        {
            return ToDisplayString(dict, "%result", mode);
        }

        /// <summary>
        /// Dispatches on runtime type: null becomes the "null" token, a string keeps its marker
        /// checks, a dictionary is rendered through its own "%result" entry, and a Value uses the
        /// mode's XML or string form. Other objects show their type name; for example, int 5 in
        /// String mode gives "{System.Int32{5}}".
        /// </summary>
        public static string ToDisplayString(Object obj, DisplayModeName mode)
        {
            string s;

            if (obj == null)
            {
                s = ToTokenDisplayString("null", mode);
            }
            else if (obj is string)
            {
                return ToDisplayString((string)obj, mode);
            }
            else if (obj is IDictionary)
            {
                // Goes through the dictionary overload, so a nested result dictionary is shown by
                // looking up its own "%result", recursively.
                s = ToDisplayString((IDictionary)obj, mode);
            }
            else if (obj is Value)
            {
                s = ToDisplayString((Value)obj, mode);
            }
            else
            {
                s = ToTypedDisplayString(obj.GetType().ToString(), obj.ToString(), mode);
            }
            return s;
        }

        /// <summary>
        /// The pending, placeholder and null markers pass through verbatim so they stay
        /// recognisable; any other text is wrapped with type "String", as in "{String{abc}}".
        /// </summary>
        public static string ToDisplayString(string str, DisplayModeName mode)
        {
            if (str.Equals(s_PendingRequest) || str.Equals(s_PlaceholderRequest) || str.Equals(s_NullRequest))
            {
                return str;
            }
            return ToTypedDisplayString("String", str, mode);
        }

        /// <summary>
        /// Returns null unless obj is a Value with a proxy; otherwise it returns whatever the
        /// proxy's AsScalar gives.
        /// </summary>
        public static IScalarValueProxy ToScalarValueProxy(Object obj, bool simplified)
        {
            IScalarValueProxy svp = null;
            if (obj is Value)
            {
                IValueProxy vp = ((Value)obj).GetProxy(simplified);
                if (vp != null)
                {
                    svp = vp.AsScalar;
                }
            }
            return svp;
        }

        /// <summary>
        /// Emits assertion lines for element (i, j). A nested matrix recurses with its path
        /// extended, such as "0,1|1,2". A scalar in ComplexParts mode gives realpart, imagpart and
        /// unitpart lines. Anything else gives one "assert value" line with its XML.
        /// </summary>
        public static void ToDisplayMatrixShowInternal(int i, int j, ref MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            Value obj = (Value)v.GetElement(i, j);
            if (obj is MatrixValue)
            {
                // A fresh builder copies the path, so the caller's superIndex is unchanged for the
                // elements that follow.
                StringBuilder sb = new StringBuilder(superIndex.ToString());
                if (sb.Length > 0) sb.Append('|');
                sb.AppendFormat("{0},{1}", i, j);
                ToDisplayMatrixShow((MatrixValue)obj, result, sb, simplify, ssm, smd);
            }
            else
            {
                IScalarValueProxy svp = ToScalarValueProxy(obj, simplify);
                // A scalar proxy is split into parts only in ComplexParts mode; non-scalars, or
                // other modes, fall back to the single XML value line.
                if (svp != null && ssm == ShowScalarModeName.ComplexParts)
                {
                    // The "{0}" in the starting text stays literal, because only the appended
                    // parts are formatted. Example line: "assert realpart {0}@0,1|1,2 = <real
                    // XML>".
                    StringBuilder ssb = new StringBuilder("assert realpart {0}@");
                    if (superIndex.Length > 0)
                        ssb.AppendFormat("{0}|", superIndex.ToString());
                    ssb.AppendFormat("{0},{1} = {2}", i, j, scalarPartXML(svp, true));
                    result.Add(ssb.ToString());
                    ssb = new StringBuilder("assert imagpart {0}@");
                    if (superIndex.Length > 0)
                        ssb.AppendFormat("{0}|", superIndex.ToString());
                    ssb.AppendFormat("{0},{1} = {2}", i, j, scalarPartXML(svp, false));
                    result.Add(ssb.ToString());
                    ssb = new StringBuilder("assert unitpart {0}@");
                    if (superIndex.Length > 0)
                        ssb.AppendFormat("{0}|", superIndex.ToString());
                    ssb.AppendFormat("{0},{1} = {2}", i, j, unitPartXML(svp));
                    result.Add(ssb.ToString());
                }
                else
                {
                    StringBuilder ssb = new StringBuilder("assert value {0}@");
                    if (superIndex.Length > 0)
                        ssb.AppendFormat("{0}|", superIndex.ToString());
                    ssb.AppendFormat("{0},{1} = {2}", i, j, ToXML((Value)obj, simplify));
                    result.Add(ssb.ToString());
                }
            }
        }

        /// <summary>
        /// Appends to result and returns that same list; smd is passed down, so nested matrices are
        /// walked in the same order as the outer one.
        /// </summary>
        public static List<string> ToDisplayMatrixShow(MatrixValue v, List<string> result, StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            switch (smd)
            {
                case MatrixDirectionName.RowMajor:
                    return ToDisplayMatrixShowRowMajor(ref v, ref result, ref superIndex, simplify, ssm, smd);
                case MatrixDirectionName.ColumnMajor:
                    return ToDisplayMatrixShowColumnMajor(ref v, ref result, ref superIndex, simplify, ssm, smd);
                default:
                    throw new Exception("Missing case in ToDisplayMatrixShow.");
            }
        }

        /// <summary>
        /// The column index is the outer loop: a 2x2 matrix yields (0,0), (1,0), (0,1), (1,1).
        /// </summary>
        public static List<string> ToDisplayMatrixShowColumnMajor(ref MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            for (int j = 0; j < v.Cols; j++)
            {
                for (int i = 0; i < v.Rows; i++)
                {
                    ToDisplayMatrixShowInternal(i, j, ref v, ref result, ref superIndex, simplify, ssm, smd);
                }
            }
            return result;
        }

        /// <summary>
        /// The row index is the outer loop: a 2x2 matrix yields (0,0), (0,1), (1,0), (1,1).
        /// </summary>
        public static List<string> ToDisplayMatrixShowRowMajor(ref MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            for (int i = 0; i < v.Rows; i++)
            {
                for (int j = 0; j < v.Cols; j++)
                {
                    ToDisplayMatrixShowInternal(i, j, ref v, ref result, ref superIndex, simplify, ssm, smd);
                }
            }

            return result;
        }

        /// <summary>
        /// xmlns attributes are stripped so the emitted XML does not carry namespace declarations.
        /// </summary>
        public static string ToXML(Value v, bool simplify)
        {
            string xml = v.XML(simplify);
            xml = XmlUtils.StripXmlnsAttrs(xml);
            return xml;
        }

        /// <summary>
        /// Each Pair is a (row, column) step into a nested matrix, with both parts unboxed as int;
        /// an empty location returns the proxy of the outer matrix itself. Every step except the
        /// last must land on a MatrixValue, or the cast throws.
        /// </summary>
        public static IValueProxy ToValueProxyMatrixElement(MatrixValue v, List<Pair> location, bool simplify)
        {
            Value t = v;
            foreach (Pair p in location)
            {
                t = ((MatrixValue)t).GetElement((int)p.First, (int)p.Second);
            }
            return t.GetProxy(simplify);
        }

        public static string ToDisplayMatrixElement(MatrixValue v, List<Pair> location, bool simplify)
        {
            Value t = v;
            foreach (Pair p in location)
            {
                t = ((MatrixValue)t).GetElement((int)p.First, (int)p.Second);
            }
            return ToXML(t, simplify);
        }

        public static string ToDisplayString(Value v, DisplayModeName mode)
        {
            string s;
            if (v == null)
            {
                s = ToTokenDisplayString("null", mode);
            }
            else
            {
                switch (mode)
                {
                    case DisplayModeName.SimplifiedXML:
                        s = ToXML(v, true);
                        break;
                    case DisplayModeName.UnsimplifiedXML:
                        s = ToXML(v, false);
                        break;
                    case DisplayModeName.String:
                        s = v.ToString();
                        break;
                    default:
                        throw BadDisplayMode(mode);
                }
            }
            return s;
        }

        /// <summary>
        /// Writes one element, "ml:real" or "ml:imag", holding the chosen part.
        /// </summary>
        public static string scalarPartXML(IScalarValueProxy svp, bool real)
        {
            StringWriter buffer = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(buffer);
            string val_elt = real ? "ml:real" : "ml:imag";
            writer.WriteStartElement(val_elt);
            double d = real ? svp.RealPart : svp.ImagPart;
            // The "R" round-trip format with invariant culture gives a '.' decimal point and text
            // that parses back to the same double.
            string s = d.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo);
            writer.WriteString(s);
            writer.WriteEndElement();
            return buffer.ToString();
        }

        /// <summary>
        /// With no units, returns "" instead of an empty element, so the unitpart assertion has an
        /// empty right-hand side.
        /// </summary>
        public static string unitPartXML(IScalarValueProxy svp)
        {
            UnitPower[] units = svp.Units;
            if (units == null)
            {
                return "";
            }
            StringWriter buffer = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(buffer);
            svp.WriteUnitsXml(writer);
            return buffer.ToString();
        }

        private static Exception BadDisplayMode(DisplayModeName mode)
        {
            return new Exception(string.Format("Unknown display mode: {0}", mode));
        }
        private static Exception BadInputMode(InputModeName mode)
        {
            return new Exception(string.Format("Unknown input mode: {0}", mode));
        }

        /// <summary>
        /// XML modes wrap the text in CDATA behind a type comment; String mode nests it as
        /// "{type{text}}". Unknown modes throw.
        /// </summary>
        private static string ToTypedDisplayString(string typename, string str, DisplayModeName mode)
        {
            switch (mode)
            {
                case DisplayModeName.UnsimplifiedXML:
                case DisplayModeName.SimplifiedXML:
                    return string.Format("<!--Type={0}--><![CDATA[\n{1}]]>", typename, str);
                case DisplayModeName.String:
                    return "{" + typename + "{" + str + "}}";
                default:
                    throw BadDisplayMode(mode);
            }
        }

        /// <summary>
        /// Unlike typed values, unknown modes do not throw here: they fall back to the brace form,
        /// such as "{null}".
        /// </summary>
        private static string ToTokenDisplayString(string tokenName, DisplayModeName mode)
        {
            switch (mode)
            {
                case DisplayModeName.UnsimplifiedXML:
                case DisplayModeName.SimplifiedXML:
                    return string.Format(CommandUtils.s_TokenDisplayFormat, tokenName);
                default:
                    return "{" + tokenName + "}";
            }
        }

        /// <summary>
        /// Rounds down and prints at least one digit. Example: 1 of 3 gives "33%", 2 of 3 gives
        /// "66%", and 0 of 5 gives "0%". A zero total is reported as "100%".
        /// </summary>
        public static string percentage(int n, int m)
        {
            if (m == 0) return "100%";
            // The float operand is widened to double by the 100.0 multiply, so the division is
            // done in double before Math.Floor.
            return string.Format("{0:##0}%", Math.Floor((float)n * 100.0 / (float)m));
        }

        public static string NoError
        {
            get { return s_NoError; }
        }
        public static string InternalRegion
        {
            get { return CommandUtils.s_InternalRegion; }
        }
        public static string UnknownRegion
        {
            get { return CommandUtils.s_UnknownRegion; }
        }
        public static string PlaceholderRequest
        {
            get { return CommandUtils.s_PlaceholderRequest; }
        }
        public static string Uninitialized
        {
            get { return CommandUtils.s_Uninitialized; }
        }
        public static string PendingRequest
        {
            get { return CommandUtils.s_PendingRequest; }
        }


        /// <summary>
        /// Static field initializers run in textual order and before the static constructor body,
        /// so s_NoError is already set when the fields below copy it.
        /// </summary>
        private static string s_NoError = "NO_ERROR";
        /// <summary>
        /// Several "no data" results share the NO_ERROR text, so callers cannot tell them apart by
        /// value.
        /// </summary>
        private static string s_ErrLoc_NoLoc = CommandUtils.s_NoError;
        private static string s_NoErrorData = "NO_ERROR_DATA";
        private static string s_InternalError = "INTERNAL_ERROR";

        private static string s_NoErrTag = CommandUtils.s_NoError;
        private static string s_NoErrRegionNum = CommandUtils.s_NoError;
        private static string s_NoErrRegionTag = CommandUtils.s_NoError;
        private static string s_InternalRegion = "INTERNAL_REGION";
        private static string s_UnknownRegion = "UNKNOWN_REGION";

        private static string s_NoLabels = "NO_LABELS";
        private static string s_NoHandle = "NO_HANDLE";
        private static string s_NoTime = "NO_TIME";

        /// <summary>
        /// XML-like markers that ToDisplayString(string) returns verbatim; s_TokenDisplayFormat
        /// builds the same style, as in "&lt;null/&gt;".
        /// </summary>
        private static string s_PlaceholderRequest = "<placeholder/>";
        private static string s_PendingRequest = "<pending/>";
        private static string s_NullRequest = "<null/>";
        private static string s_Uninitialized = "<uninitialized/>";
        private static string s_TokenDisplayFormat = "<{0}/>";
    }
}
