/*
 * Turns one parsed script line into a call on EngineCommand. The constructor resolves the typed
 * command word through the prefix alias table and caches up to six positional arguments, putting a
 * sentinel in place of each absent one so handlers can detect omissions. ExecuteCommand maps the
 * canonical name to a public instance handler and invokes it by reflection, and ExecuteTest does
 * the same for the static predicates, treating a leading '!' as negation. An ambiguous or
 * too-short abbreviation resolves to ProcessAlias, which searches the command names and the hint
 * tables to tell the user what was meant.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


using Mathcad.Automation;

using Engine.Command;
using Engine.Misc;


namespace Engine.Test {
    internal partial class EngineCommand : ScriptCommand {

        /// <summary>
        /// Stands in for each absent argument. Handlers test for an omission with StringEqual(arg,
        /// s_Missing), and a handler that reads an absent argument as data sees this text.
        /// </summary>
        const string s_Missing = "MISSING ARGUMENT";

        private int m_Nargs;
        private string m_Arg1;
        private string m_Arg2;
        private string m_Arg3;
        private string m_Arg4;
        private string m_Arg5;
        private string m_Arg6;

        private static string s_msg_PrematureMatrixDestructuring = "The '@' syntax in 'assert' only works on a matrix, but there is no result at all yet.";
        private static string s_msg_InappropriateMatrixDestructuring = "The '@' syntax in 'assert' only works on a matrix, but there was not a matrix result.";

        /// <summary>
        /// Its value equals the name of the ProcessAlias method below, so ExecuteCommand dispatches
        /// an abbreviation resolved to it like any other handler.
        /// </summary>
        private static string s_ProcessAlias = "ProcessAlias"; // distinguished from presence/absence of a command alias
        private static string s_add_syntax = "Syntax: {0} <request> [ and set <value> ]";
        /// <summary>
        /// Characters that ExternalPath rejects, so external file names cannot carry a drive or
        /// directory part.
        /// </summary>
        private static readonly char[] s_DirChars = ":/\\".ToCharArray();

        /// <summary>
        /// Passed to StartAssertionGroup by try-multiple, together with the group type and
        /// description.
        /// </summary>
        private static readonly string[] s_TryMultiple_CommandSubset = new String[] { "assert", "insist", "try-multiple", "end-try" };
        private static readonly string s_PositionSpecifierDescription = "a position specifier ('prev', 'here', 'next', or an integer)";

        private string s_Assertions = @"Possible assertions are:

    auto-calc   builtins  busy      calibrated-time   culture
    cursor      errloc    errmsg    errors            errtag
    imagpart    input     labels    message-queue-size
    name        option    ready     realpart          size     
    synchronous-callbacks time      unitpart          unit-system
    up-to-date  value     variable-dependencies       workers

   (This list is manually maintained and slightly out of date. 
    Send a bug report if you notice problems.)
";

        private string s_Durations =
        @"A duration is an interval of time, usually a time to wait.
    For legacy reasons, if no units are supplied, milliseconds are assumed. 
    '3' means '3msec', for example.  Specifying units is preferred for 
    clarity, as in:
      '3ms' or '3msec' means 3 milliseconds.
      '3s'  or '3sec'  means 3 seconds.
      '3m'  or '3min'  means 3 minutes.
    There must be no intervening space. '3 s' is not allowed.
    Only the units shown above are allowed.  These are not Mathcad units.
";

        private string s_Timeouts =
        @"A timeout mode specifies how to treat a wait timeout:
    Mode       Explanation of Action
    ----       ---------------------
    announce   Announce timeout, then continue.
    debug      Enter a debugger break.
    error      Record timeout as an error.
    ignore     Ignore timeout.
";

        // Construction of all EngineCommands should go through this constructor

        public EngineCommand(TestScript script, string command, string[] args, Misc.LispUtils.LinePartition partition) {
            m_Script = script;
            m_CommandRaw = command;
            // m_CommandRaw keeps the word as typed, for error messages. m_Command holds the
            // canonical full name, the ProcessAlias marker, or the lower-cased input when no alias
            // entry exists.
            m_Command = CanonicalizeCommand(command);
            m_Args = args;
            m_Partition = partition;
            m_Nargs = args.Length;
            // Only the first six arguments get fields. Handlers that need longer text, such as
            // names with spaces, read it through CommandArgsFrom.
            m_Arg1 = (m_Nargs > 0) ? args[0] : s_Missing;
            m_Arg2 = (m_Nargs > 1) ? args[1] : s_Missing;
            m_Arg3 = (m_Nargs > 2) ? args[2] : s_Missing;
            m_Arg4 = (m_Nargs > 3) ? args[3] : s_Missing;
            m_Arg5 = (m_Nargs > 4) ? args[4] : s_Missing;
            m_Arg6 = (m_Nargs > 5) ? args[5] : s_Missing;
        }

        /// <summary>
        /// n is the 1-based argument position used by the m_ArgN fields and is converted to the
        /// partition's 0-based index, so CommandArgsFrom(3) returns the joined, unquoted text
        /// starting at the third argument.
        /// </summary>
        private string CommandArgsFrom(int n) {
            return Misc.StringUtils.StringUnquote(m_Partition.JoinedTextFrom(n - 1));
        }

        private string CommandText() {
            // Unlike other commands, commands like assert can take very long string arguments, which we here
            // reassemble by concatting the arguments and applying StringUnquote.
            return Misc.StringUtils.StringUnquote(m_Partition.JoinedText());
        }

        public string GetCommandMethodName() {
            return GetCommandMethodName(m_Command);
        }

        /// <summary>
        /// The ProcessAlias marker is returned unchanged because it is itself a method name. Any
        /// other name is lower-cased first, and a null result means no handler is registered for
        /// it.
        /// </summary>
        public static string GetCommandMethodName(string command_name) {
            if (command_name == s_ProcessAlias ) {
                return command_name;
            }
            string attribute = command_name.ToLowerInvariant();
            if (!m_CommandTable.Contains(attribute)) {
                return null;
            }
            string methodName = (string) m_CommandTable[attribute];
            return methodName;
        }

        /// <summary>
        /// Lower-cases the name before the lookup, so "=CASE-INSENSITIVE" finds the same method as
        /// "=case-insensitive"; null means the predicate is unknown.
        /// </summary>
        public static string GetAssertionTestMethodName(string test_name) {
            string attribute = test_name.ToLowerInvariant();
            if (!s_AssertionTestTable.Contains(attribute)) {
                return null;
            }
            string methodName = (string) s_AssertionTestTable[attribute];
            return methodName;
        }

        public bool ExecuteTest(string raw_test_name, string actualStr, string expectedStr) {
            bool invert;
            return ExecuteTest(raw_test_name, actualStr, expectedStr, out invert);
        }

        /// <summary>
        /// Requires a non-empty name, because its first character is checked for '!'. "!=~" runs
        /// the =~ predicate and negates its result, and invert tells callers such as
        /// DoAssertPredicate that the predicate was negated.
        /// </summary>
        public bool ExecuteTest(string raw_test_name, string actualStr, string expectedStr, out bool invert) {
            invert = false;
            string test_name;
            if (raw_test_name[0]=='!') {
                test_name = raw_test_name.Substring(1);
                invert = true;
            } else {
                test_name = raw_test_name;
            }
            string methodName = GetAssertionTestMethodName(test_name);
            const string FMT1 = "Unknown test: {0}";
            if (methodName == null) {
                Fail(FMT1, test_name);
            }
            try {
                Type type = GetType();
                // The argument order matches the signature shared by every AssertionTest method:
                // the script, then actual, then expected.
                object[] args = new object[] { m_Script, actualStr, expectedStr };
                bool basicResult = (bool) type.InvokeMember(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, args);
                return (invert) ? !basicResult : basicResult;
            } catch (TargetInvocationException e) {
                // We need to handle this because we use reflection and it wraps exceptions
                // yielding an unwanted message.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Returns the alias entry when the lower-cased name is a proper prefix of some command.
        /// Otherwise it returns the lower-cased input, which is either a full command name or an
        /// unknown word.
        /// </summary>
        public string CanonicalizeCommand(string command_name) {
            string attribute = command_name.ToLowerInvariant();
            if (s_CommandAliases.Contains(attribute)) {
                return (string) s_CommandAliases[attribute];
            } else {
                return attribute;
            }
        }

        /// <summary>
        /// Handlers take no parameters and read the m_ArgN fields cached by the constructor, so the
        /// reflective call passes no arguments.
        /// </summary>
        public void ExecuteCommand() {
            string command = m_Command;
            string methodName = GetCommandMethodName(command);
            if (methodName == null) {
                Fail("Unknown command: {0}", command);
            }
            try {
                Type type = GetType();
                type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, this, null);
            } catch (TargetInvocationException e) {
                // We need to handle this because we use reflection and it wraps exceptions
                // yielding an unwanted message.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Reached only through the ProcessAlias marker, so the raw text is a prefix that is either
        /// shared by several commands or shorter than its command's minimum.
        /// </summary>
        public void ProcessAlias() {
            AmbiguousNameError (m_CommandRaw, s_CommandNames);
        }

        public bool findAmbiguity(string given, List<string> names, out string description) {
            string found;
            return findAmbiguity(given, names, out found, out description) > 1;
        }

        /// <summary>
        /// Counts the names that start with given, ignoring case, and describes them in list order;
        /// found is set only when exactly one name matches. With given "ins" over the command
        /// names, count is 2, found is null and the description is "insert or insist".
        /// </summary>
        public int findAmbiguity(string given, List<string> names, out string found, out string description) {
            StringBuilder sb = new StringBuilder();
            found = null;
            int count = 0;
            foreach (string name in names) {
                if (name.StartsWith(given, StringComparison.InvariantCultureIgnoreCase)) {
                    count += 1;
                    if (sb.Length == 0) {
                        found = name;
                        sb.AppendFormat("{0}", name);
                    } else {
                        found = null;
                        sb.AppendFormat(" or {0}", name);
                    }
                }
            }
            if (count == 0) {
                sb.Append("nothing");
            }
            description = sb.ToString();
            return count;
        }

        /// <summary>
        /// With several matches the user gets the list of candidates; with one, the hint tables
        /// supply the command and its minimum. For "de" only delete matches and its minimum is 3,
        /// so the message names "del" as the shortest form. A command without a '*' marker has a
        /// minimum equal to its length and gets the no-short-form message instead.
        /// </summary>
        public void AmbiguousNameError(string given, List<string> names) {
            string desc;
            if (findAmbiguity(given, names, out desc)) {
                SyntaxError("Ambiguous. The name {0} could mean {1}.", given, desc);
            } else {
                string found = (string) s_CommandHints[given];
                int minChars = (int) s_CommandMinCharsTable[given];
                if (minChars == found.Length) {
                    SyntaxError("There is no short form of the {0} command.", found);
                } else {
                    SyntaxError("The shortest permissible name for the {0} command is {1}.", found, found.Substring(0, minChars));
                }
            }
        }
    }

}
