/*
 * Builds, once when EngineCommand is first used, the lookup tables behind script command dispatch,
 * assertion predicates, test components and help text, by scanning the class's public members for
 * HandlerFor, UsesInterface, AssertionTest and TestComponent attributes. Every command name also
 * seeds a prefix table, so an abbreviation resolves either to a full command name or to the
 * ProcessAlias marker that later explains the ambiguity. The predicate methods share one signature
 * (the script, then actual and expected strings, returning a bool), so ExecuteTest can find them
 * by name in these tables and invoke them by reflection. The numeric predicates parse both
 * operands through GetReal, refuse to compare a real value with an imaginary one, and take their
 * tolerances from the script's near and fuzz settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Xml.XPath;
using Engine.Command;
using Engine.Misc;


using Mathcad.Automation;

namespace Engine.Test {

    internal partial class EngineCommand : ScriptCommand {
        /// <summary>
        /// Maps each command, predicate and component name to its help text with leading line
        /// breaks removed. OnHelp and DocumentationForTopic read it, and component names are stored
        /// a second time in lower case so that a lowered help topic still finds them.
        /// </summary>
        static Hashtable s_DocumentationTable       = new Hashtable();
        /// <summary>
        /// Maps an interface name to the list of command names whose UsesInterface attribute
        /// mentions it. A list is created on first mention, so an interface no command uses has no
        /// key at all.
        /// </summary>
        static Hashtable s_InterfaceCrossRefsTable  = new Hashtable();

        /// <summary>
        /// Maps a full command name, with the '*' marker removed, to the name of the handler method
        /// that ExecuteCommand invokes by reflection.
        /// </summary>
        static Hashtable m_CommandTable = new Hashtable();
        /// <summary>
        /// Full command names, sorted once registration is done, so 'help commands', 'help all' and
        /// ambiguity descriptions list them alphabetically.
        /// </summary>
        static List<string> s_CommandNames                      = new List<string>();

        /// <summary>
        /// Maps a predicate name such as "=~" or "labels=" to the name of the static method that
        /// implements it; GetAssertionTestMethodName reads it.
        /// </summary>
        static Hashtable s_AssertionTestTable = new Hashtable();
        static List<string> s_AssertionTestNames = new List<string>();

        /// <summary>
        /// Maps a component name to the Type that register-component instantiates through
        /// CreateComponent.
        /// </summary>
        static Hashtable s_TestComponentTypeTable = new Hashtable();
        static List<string> s_TestComponentNames = new List<string>();

        /// <summary>
        /// Maps every proper prefix of each command name either to that command's full name or to
        /// the ProcessAlias marker. "ins" starts both insert and insist and so maps to the marker,
        /// while "inse" maps to "insert".
        /// </summary>
        static Hashtable s_CommandAliases           = new Hashtable();
        /// <summary>
        /// Each registering command overwrites the entries for its prefixes, so a prefix shared by
        /// several commands keeps whichever command the member scan reached last.
        /// </summary>
        static Hashtable s_CommandHints             = new Hashtable(); // used only to provide quick feedback for ambiguities
        static Hashtable s_CommandMinCharsTable     = new Hashtable(); // map commands to corresponding minimum characters
        static List<string> s_NoInterfaceCrossRefs = new List<string>();
        /// <summary>
        /// The marker's position inside a HandlerFor name is the minimum abbreviation length, so
        /// "del*ete" registers the command "delete" with a minimum of three characters.
        /// </summary>
        static char s_CommandMinCharsMarker         = '*';

        static object[] s_NoArgs = new object[] { };

        /// <summary>
        /// Returns the field itself, so callers share, and can change, the same table the static
        /// constructor filled.
        /// </summary>
        internal static Hashtable TestComponentTypeTable {
            get {
                return s_TestComponentTypeTable;
            }
        }

        internal static List<string> TestComponentNames {
            get {
                return s_TestComponentNames;
            }
        }

        internal static Hashtable DocumentationTable {
            get {
                return s_DocumentationTable;
            }
        }

        /// <summary>
        /// An unknown interface gets the shared s_NoInterfaceCrossRefs list rather than null, so
        /// callers can iterate without a check but must never add to the result.
        /// </summary>
        private static List<string> InterfaceCrossRefs(string interface_name) {
            if (s_InterfaceCrossRefsTable.Contains(interface_name)) {
                return (List<string>) s_InterfaceCrossRefsTable[interface_name];
            } else {
                return s_NoInterfaceCrossRefs;
            }
        }

        /// <summary>
        /// Runs once, before EngineCommand is first used. Type.GetMembers() without binding flags
        /// returns only public members, so an attribute on a private or internal member is never
        /// registered.
        /// </summary>
        static EngineCommand() {
            Type gmType = typeof(EngineCommand);
            MemberInfo[] infos = gmType.GetMembers();
            foreach (MemberInfo info in infos) {
                object[] commands = info.GetCustomAttributes(typeof(HandlerForAttribute), false);
                foreach (object command in commands) {
                    HandlerForAttribute handler = (HandlerForAttribute) command;
                    string menuItem = handler.CommandName;
                    // With no marker the minimum is the whole name, so no shorter prefix resolves
                    // directly. Otherwise the marker is removed by splitting on it and rejoining,
                    // so "add-a*fter" becomes "add-after" with a minimum of 5.
                    int minChars = menuItem.IndexOf(s_CommandMinCharsMarker);
                    if (minChars < 0) {
                        minChars = menuItem.Length;
                    } else {
                        menuItem = string.Join("", menuItem.Split(s_CommandMinCharsMarker));
                    }
                    string documentation = handler.Documentation;
                    PrepareDocumentation(ref documentation);
                    s_CommandNames.Add(menuItem);
                    m_CommandTable[menuItem] = info.Name;
                    s_DocumentationTable[menuItem] = documentation;
                    // Only proper prefixes, of length 1 up to length-1, are entered. A full name
                    // reaches its handler because CanonicalizeCommand falls back to the
                    // lower-cased input when the alias table has no entry for it.
                    for (int i = 1; i < menuItem.Length; i += 1) {
                        string cmd = menuItem.Substring(0, i);
                        s_CommandHints[cmd] = menuItem;
                        s_CommandMinCharsTable[cmd] = minChars;
                        // A prefix already claimed by another command becomes ambiguous whatever
                        // either minimum is. Because of this, the alias entries do not depend on
                        // the order in which members are scanned.
                        if (s_CommandAliases.Contains(cmd)) {
                            s_CommandAliases[cmd] = s_ProcessAlias;
                        } else {
                            // A prefix shorter than the minimum also maps to ProcessAlias, so
                            // typing "de" reports the shortest permitted form of delete instead of
                            // running it.
                            if (i >= minChars) {
                                s_CommandAliases[cmd] = menuItem;
                            } else {
                                s_CommandAliases[cmd] = s_ProcessAlias;
                            }
                        }
                    }
                    break; // there should not be more than one
                }
                // Every UsesInterface attribute on the member contributes. This differs from the
                // single HandlerFor, AssertionTest or TestComponent attribute taken elsewhere in
                // the loop.
                object[] crossrefs = info.GetCustomAttributes(typeof(UsesInterfaceAttribute), false);
                foreach (object cr in crossrefs) {
                    UsesInterfaceAttribute usesInterface = (UsesInterfaceAttribute) cr;
                    string command_name = usesInterface.CommandName;
                    List<string> interface_crossrefs = usesInterface.InterfaceCrossRefs;
                    foreach (string ifc in interface_crossrefs) {
                        if (!s_InterfaceCrossRefsTable.Contains(ifc)) {
                            s_InterfaceCrossRefsTable[ifc] = new List<string>();
                        }
                        ((List<string>) s_InterfaceCrossRefsTable[ifc]).Add(command_name);
                    }
                }
                {
                    object[] tests = info.GetCustomAttributes(typeof(AssertionTestAttribute), false);
                    foreach (object test in tests) {
                        AssertionTestAttribute ata = (AssertionTestAttribute) test;
                        string name = ata.Name;
                        string documentation = ata.Documentation;
                        PrepareDocumentation(ref documentation);
                        s_AssertionTestNames.Add(name);
                        // Predicate names are stored exactly as written, but
                        // GetAssertionTestMethodName lower-cases the requested name before the
                        // lookup, so a predicate name must be registered in lower case to be
                        // reachable.
                        s_AssertionTestTable[name] = info.Name;
                        s_DocumentationTable[name] = documentation;
                        break; // there should not be more than one
                    }
                    object[] components = info.GetCustomAttributes(typeof(TestComponentAttribute), false);
                    foreach (object component in components) {
                        TestComponentAttribute ata = (TestComponentAttribute) component;
                        string name = ata.Name;
                        Type type = ata.Type;
                        string documentation = ata.Documentation;
                        PrepareDocumentation(ref documentation);
                        s_TestComponentNames.Add(name);
                        // CreateComponent instantiates the stored Type later, so the type needs a
                        // public parameterless constructor and must implement IMathcadComponent.
                        s_TestComponentTypeTable[name] = type;
                        s_DocumentationTable[name] = documentation;
                        // OnHelp lower-cases its topic before the lookup, so the lower-case key
                        // lets 'help <component>' work for component names that contain capitals.
                        s_DocumentationTable[name.ToLowerInvariant()] = documentation;
                        break; // there should not be more than one
                    }
                }
            }
            // Sorting happens after all members are scanned. findAmbiguity walks these lists in
            // order, so its "x or y" descriptions also come out sorted.
            s_CommandNames.Sort();
            s_AssertionTestNames.Sort();
            s_TestComponentNames.Sort();
        }

        /// <summary>
        /// GetConstructor(Type.EmptyTypes) finds only a public parameterless constructor. The new
        /// object is cast to IMathcadComponent, which throws InvalidCastException for a type that
        /// does not implement that interface.
        /// </summary>
        static IMathcadComponent CreateComponent(Type component_type) {
            ConstructorInfo ctor = component_type.GetConstructor(Type.EmptyTypes);
            object obj = ctor.Invoke(new object[] { });
            IMathcadComponent comp = (IMathcadComponent) obj;
            return comp;
        }

        /// <summary>
        /// The help literals begin with a line break right after the opening @", so leading CR and
        /// LF characters are dropped one at a time until the first indented line. For example,
        /// "\r\n  Tests..." becomes "  Tests...", and the indentation is kept.
        /// </summary>
        internal static void PrepareDocumentation(ref string documentation) {
            while (documentation.StartsWith("\n") || documentation.StartsWith("\r")) {
                documentation = documentation.Substring(1);
            }
        }

        [AssertionTest("=", @"
  Tests that actual and expected quantities are textually equal.")]
        public static bool SameText(TestScript ignored, string actual, string expected) {
            // string.Equals(string, string) compares ordinally and case-sensitively, so "1.0"
            // differs from "1" and "abc" differs from "ABC".
            return string.Equals(actual, expected);
        }

        [AssertionTest("near", @"
  Tests that two purely real or purely imaginary dimensionless numbers
  are within a certain distance of one another.")]
        public static bool NearlyEqualText(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            // A parse failure in either operand makes the predicate false instead of raising an
            // error, so a typo in the expected text shows up as an ordinary assertion failure.
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            // Both operands must be the same kind: "3" compared with "3i" is false, although both
            // parse to 3.
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            Mcd.NumVal done = new Mcd.NumVal(a);
            Mcd.NumVal dtwo = new Mcd.NumVal(b);
            Value v1 = new NumericValue(done);
            Value v2 = new NumericValue(dtwo);
            double nearsie = script.NearMode;
            // The tolerance is absolute. With 'mode near 0.01', actual 1.005 and expected 1 differ
            // by 0.005 and pass, while 1.02 fails. SetNearMode keeps NearMode non-negative.
            bool ret = (Math.Abs(a - b) <= nearsie);
            return ret;
        }

        [AssertionTest("tag=", @"
  Tests that two token tags are equal.")]
        public static bool TagEqual(TestScript script, string actual, string expected) {
            // Only values written with a "0x" prefix are compared as hexadecimal tags. Any other
            // actual passes only when both sides are exactly CommandUtils.NoError.
            if(!actual.StartsWith("0x")) {
                if (actual == CommandUtils.NoError && expected == CommandUtils.NoError) {
                    return true; // Yeah, sort of evil, to treat NoError as a valid token tag, but 
                                 // some dodo apparently though that some things have error tags "NO-ERROR"
                } else {
                    return false;
                }
            } else if(!expected.StartsWith("0x")) {
                return false;
            } else {
                try {
                    // Comparing parsed numbers rather than text makes "0x001A" equal "0x1a". An
                    // empty digit string after "0x", a non-hex digit, or a value above
                    // uint.MaxValue throws and so yields false.
                    string actualHex = actual.Substring(2);
                    string expectedHex = expected.Substring(2);
                    uint actualTag = uint.Parse(actualHex, NumberStyles.HexNumber);
                    uint expectedTag = uint.Parse(expectedHex, NumberStyles.HexNumber);
                    return(actualTag == expectedTag);
                }catch(Exception) {
                    return false;
                }
            }
        }

        [AssertionTest("=~", @"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal.")]
        public static bool ApproximatelyEqualText(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            Mcd.NumVal done = new Mcd.NumVal(a);
            Mcd.NumVal dtwo = new Mcd.NumVal(b);
            Value v1 = new NumericValue(done);
            Value v2 = new NumericValue(dtwo);
            // The fuzz setting is halved before use, so 'mode fuzz 0.1' hands Value.NearlyEqual a
            // tolerance of 0.05. How that tolerance is applied is decided inside
            // Value.NearlyEqual.
            double precise = script.FuzzMode*.5;
            bool ret = Value.NearlyEqual(v1, v2, precise);
            return ret;
        }

        [AssertionTest("below~", @"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal or strictly less.")]
        public static bool IsApproximatelyEqualOrLess(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            // A strictly smaller actual passes at once. Otherwise the halved-fuzz test of =~
            // decides, so an actual slightly above expected can still pass.
            if (a < b) { return true; }
            Mcd.NumVal done = new Mcd.NumVal(a);
            Mcd.NumVal dtwo = new Mcd.NumVal(b);
            Value v1 = new NumericValue(done);
            Value v2 = new NumericValue(dtwo);
            double precise = script.FuzzMode * .5;
            bool ret = Value.NearlyEqual(v1, v2, precise);
            return ret;
        }

        [AssertionTest("below", @"
  Tests that two purely real or purely imaginary dimensionless numbers, x1 and x2,
  satisfy x1 < x2.")]
        public static bool IsLessThan(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            // No tolerance applies here: equal values fail, and 0.9999999 against 1 passes.
            bool ret = (a < b);
            return ret;
        }

        [AssertionTest("above~", @"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal or strictly greater.")]
        public static bool IsApproximatelyEqualOrGreater(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            // Mirror of below~: a strictly greater actual passes at once, and otherwise the
            // halved-fuzz closeness test decides.
            if (a > b) { return true; }
            Mcd.NumVal done = new Mcd.NumVal(a);
            Mcd.NumVal dtwo = new Mcd.NumVal(b);
            Value v1 = new NumericValue(done);
            Value v2 = new NumericValue(dtwo);
            double precise = script.FuzzMode * .5;
            bool ret = Value.NearlyEqual(v1, v2, precise);
            return ret;
        }

        [AssertionTest("above", @"
  Tests that two purely real or purely imaginary dimensionless numbers, x1 and x2,
  satisfy x1 > x2.")]
        public static bool IsGreaterThan(TestScript script, string actual, string expected) {
            double a, b;
            bool imag_a, imag_b;
            try {
                a = GetReal(actual, out imag_a);
                b = GetReal(expected, out imag_b);
            } catch (Exception) { return false; }
            if (imag_a && !imag_b || !imag_a && imag_b) { return false; }
            // Strict comparison without tolerance, so equal values fail.
            bool ret = (a > b);
            return ret;
        }

        /// <summary>
        /// Strips at most one wrapper and reports whether the value is imaginary. "&lt;ml:real&gt;"
        /// and "&lt;ml:imag&gt;" are 9 characters and their closing tags are 10, so the start moves
        /// by 9 and the length shrinks by 19; "&lt;ml:real&gt;2.5&lt;/ml:real&gt;" (22 characters)
        /// gives "2.5". Text with neither wrapper but with a trailing "i" loses that letter, so
        /// "4i" gives "4".
        /// </summary>
        private static string GetRealString(string s, out bool is_imaginary) {
            int start = 0;
            int len = s.Length;
            is_imaginary = false;
            if (s.StartsWith("<ml:real>") && s.EndsWith("</ml:real>")) {
                start += 9;
                len -= 19;
            } else if (s.StartsWith("<ml:imag>") && s.EndsWith("</ml:imag>")) {
                start += 9;
                len -= 19;
                is_imaginary = true;
            } else if (s.EndsWith("i")) {
                len -= 1;
                is_imaginary = true;
            }
            s = s.Substring(start, len);
            return s;
        }

        /// <summary>
        /// double.Parse without a format provider uses the thread's current culture, which the
        /// culture command changes, so the same text can parse differently or fail under another
        /// culture. Exceptions are left to the callers, which turn them into a false result.
        /// </summary>
        private static double GetReal(string s, out bool is_imaginary) {
            s = GetRealString(s, out is_imaginary);
            double val = double.Parse(s);
            return val;
        }

        /// <summary>
        /// Reduces both texts to lists of trimmed, non-blank lines, requires the same number of
        /// lines, and compares each pair character by character. Before the expected line's first
        /// ':' and after the first space that follows it, characters must match exactly. In
        /// between, in the tag info, case is ignored and an expected '*' matches any single
        /// character.
        /// </summary>
        private static bool SameLabels(string actualStr, string expectedStr) {
            List<string> actualLines = new List<string>();
            List<string> expectedLines = new List<string>();
            {
                foreach (string aline in actualStr.Split('\n')) {
                    // Trim removes leading and trailing whitespace, including a trailing CR.
                    string s = aline.Trim();
                    if (s != "") {
                        actualLines.Add(s);
                    }
                }
            }
            {
                foreach (string eline in expectedStr.Split('\n')) {
                    string s = eline.Trim();
                    if (s != "") {
                        expectedLines.Add(s);
                    }
                }
                // Only non-blank lines are counted, so blank lines in either text never cause a
                // mismatch by themselves.
                int expectedCount = expectedLines.Count;
                if (actualLines.Count != expectedCount) {
                    return false;
                }
                // Then compare each of the lines making sure that the name and chosen region are equal
                // and the tag compares per tag_equal.
                for (int i = 0, n = expectedCount; i < n; i += 1) {
                    bool indexFound = false;
                    bool starFound = false;
                    { // Compare the lines checking wild cards
                        string actual = actualLines[i];
                        string expected = expectedLines[i];
                        // The scan stops at the end of the shorter line. The length test after the
                        // loop then fails any line pair whose lengths differ.
                        int n2 = Math.Min(expected.Length, actual.Length);
                        for (int i2 = 0; i2 < n2; i2 += 1) {
                            if (expected[i2] == ':' && !indexFound) {
                                indexFound = true;
                                // The tag info must be ':' followed by "0x", eight characters and
                                // a space, twelve characters in all counting from the colon. In
                                // "mc_m:0x****001A UNIT" the colon is at index 4 and the required
                                // space at index 15. Because n2 is the shorter of the two lines, a
                                // short actual line also triggers this message.
                                if (i2 + 12 > n2) {
                                    SyntaxError("Expected value given to \"labels=\" predicate expected more characters after ':'.\n Expected={0}", expected);
                                }
                                if (expected[i2 + 1] != '0' || expected[i2 + 2] != 'x') {
                                    SyntaxError("Expected value given to \"labels=\" predicate expected '0x' after ':'.\n Expected={0}", expected);
                                }
                                if (expected[i2 + 11] != ' ') {
                                    SyntaxError("Expected value given to \"labels=\" predicate expected '0xNNNNMMMMM tags' after ':'.\n Expected={0}", expected);
                                }
                            } else if (expected[i2] == ' ') {
                                if (indexFound && !starFound) {
                                    starFound = true;
                                }
                            }
                            // The colon itself and the "0x" fall inside the case-insensitive
                            // region, so "0X" in the actual line also matches.
                            if (indexFound && !starFound) {
                                if (expected[i2] != '*') {
                                    if (char.ToLowerInvariant(expected[i2]) != char.ToLowerInvariant(actual[i2])) {
                                        return false;
                                    }
                                }
                            } else {
                                if (expected[i2] != actual[i2]) {
                                    return false;
                                }
                            }
                        }
                        if (expected.Length != actual.Length) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        [AssertionTest("labels=", @"
  Intended for use with the 'labels' assertion.  This tests that all
  labels lines are equal subject to the following restrictions:
   * ignores blank lines
   * ignores leading/trailing whitespace on each line
   * is case-sensitive, except in tag info, which is case-insensitive
   * allows '*' in tag info as a wildcard matching any one character
  So testing a line like: mc_m:0x****001A UNIT 
  will match:             mc_m:0x0005001A UNIT
  or:                     mc_m:0x0005001a UNIT
  but will NOT match:     mc_m:0x0005001A unit
  nor:                    mc_m:0x0005001a unit
  nor:                    mc_M:0x0005001A UNIT
  nor:                    mc_M:0x0005001a UNIT
  And test a line like:   mc_m:0x******** UNIT
  will match:             mc_m:0x12345678 UNIT
  or:                     mc_m:0x87654321 UNIT
  but will NOT match:     mc_m:0x12345678 unit
  nor:                    mc_M:0x12345678 UNIT")]
        public static bool SameLabels(TestScript ignored, string actual, string expected) {
            // Both texts are passed straight to the line-based comparison above; the script
            // argument is not used.
            return SameLabels(actual, expected);
        }

        [AssertionTest("line=", @"
  Tests that all lines are textually equal, ignoring blank lines,
  and ignoring leading/trailing whitespace on each line.")]
        public static bool SameLines(TestScript ignored, string actual, string expected) {
            // Delegates to StringUtils.SameLines; the help text above describes the blank-line and
            // whitespace rules that apply.
            return Misc.StringUtils.SameLines(actual, expected);
        }

        [AssertionTest("xml=", @"
  Tests that XML fragments are equal, ignoring whitespace (except any
  whitespace in elements marked by xml:space=""preserve"").")]
        public static bool SameXMLText(TestScript ignored, string actual, string expected) {
            // Delegates the whole comparison to XmlUtils.EquivalentXml.
            return XmlUtils.EquivalentXml(actual, expected);
        }

        [AssertionTest("=case-insensitive", @"
  Tests that actual and expected quantities are textually case-insensitively equal.")]
        public static bool SameTextIgnoreCase(TestScript ignored, string actual, string expected) {
            // string.Compare with ignoreCase true uses the current culture's casing rules, so the
            // culture command can change which characters count as equal.
            return string.Compare(actual, expected, true) == 0;
        }

        [AssertionTest("key=", @"
  Tests that actual and expected quantities are textually equal up to the first tab
  of the actual.  The actual is expected to be an error message string and the part
  up to the first tab is called the 'key' of the error message.
  
  This function supersedes the |= operation, since once we added ! as a way of 
  complementing predicates, |= and != were too visually similar.")]
        public static bool SameKeyText(TestScript ignored, string actual, string expected) {
            // The expected key must not contain a tab. The actual is cut at its first tab, so
            // actual "ERR_X\tdetails" matches expected "ERR_X", while an actual without any tab
            // must equal expected entirely.
            int firstTab = expected.IndexOf('\t');
            if (firstTab >= 0) {
                SyntaxError("Expected value given to \"key=\" predicate must not contain a TAB character.\n  Probably you want:  |= \"{0}\"\n  Rather than:        |= \"{1}\"", expected.Substring(0, firstTab), expected);
            }
            int aFirstTab = actual.IndexOf('\t');
            if (aFirstTab >= 0) {
                return string.Equals(actual.Substring(0, aFirstTab), expected);
            }
            return string.Equals(actual, expected);
        }

        [AssertionTest("unordered-xml=", @"
  Tests that actual and expected quantities are xml elements of the same type
  with elements that are equal.")]
        public static bool
        SameUnorderedXml(TestScript ignored, string actual, string expected) {
            // Delegates to XmlUtils.UnorderedEqual.
            return XmlUtils.UnorderedEqual(actual, expected);
        }

        [AssertionTest("unit=", @"
  Tests that actual and expected quantities are equivalent unit monomials.")]
        public static bool
        SameUnitMonomial(TestScript ignored, string actual, string expected) {
            // Uses the same XmlUtils.UnorderedEqual comparison as unordered-xml=, so the two
            // predicates accept the same pairs.
            return XmlUtils.UnorderedEqual(actual, expected);
        }

        [AssertionTest("|=", @"
  Tests that actual and expected quantities are textually equal up to the first tab 
  of the actual.
  
  This function is DEPRECATED.  Please prefer to use key=.")]
        public static bool SameBaseText(TestScript ignored, string actual, string expected) {
            // Behaves exactly like key=, including the tab check on the expected text; only the
            // predicate name in the message differs.
            int firstTab = expected.IndexOf('\t');
            if (firstTab >= 0) {
                SyntaxError("Expected value given to \"|=\" predicate must not contain a TAB character.\n  Probably you want:  |= \"{0}\"\n  Rather than:        |= \"{1}\"", expected.Substring(0, firstTab), expected);
            }
            int aFirstTab = actual.IndexOf('\t');
            if (aFirstTab >= 0) {
                return string.Equals(actual.Substring(0, aFirstTab), expected);
            }
            return string.Equals(actual, expected);
        }
    }
}
