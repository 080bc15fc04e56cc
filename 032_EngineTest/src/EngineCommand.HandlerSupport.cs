/*
 * Supplies the helpers that EngineCommand's handlers share: the setters behind the mode command,
 * the assertion reporter, request editing and viewing, and parsing of position specifiers. Each
 * mode setter follows one pattern: a recognised value updates the script or the current document,
 * the missing-argument sentinel leaves the setting unchanged, and anything else is a syntax error;
 * all setters except the unit-system one then echo the resulting setting. Position parsing turns
 * names such as prev, here, last or end, absolute numbers, and relative +n/-n into indices, and
 * numeric input is range-checked against the document's active size, with an optional '@' suffix
 * carrying matrix indices or error depth. DoAssertPredicate runs a named predicate through
 * ExecuteTest and turns a false result into an assertion failure that shows both values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;


using Mathcad.Automation;

using Engine.Command;
using Engine.Misc;


namespace Engine.Test {
    partial class EngineCommand : ScriptCommand {

        /// <summary>
        /// The reference must parse as an integer of at least 1 and must name a component
        /// registered in the current document through register-component. component_num returns the
        /// parsed number for use in later messages.
        /// </summary>
        public IMathcadComponent FindRegisteredComponent(string component_ref, out int component_num) {
            if (!int.TryParse(component_ref, out component_num) || component_num < 1) {
                SyntaxError("Component reference must be an integer.");
            }

            IMathcadComponent c = m_Script.Supervisor.CurrentDocument.LookupComponent(component_num);
            if (c == null) {
                SyntaxError("There is no component {0}.", component_ref);
            }
            return c;
        }

        /// <summary>
        /// The new value becomes the script's DefaultWait, which wait uses when no duration is
        /// given. Accepted formats are those of CommandUtils.TryParseMilliseconds; see 'help
        /// durations'.
        /// </summary>
        public void SetDefaultWaitMode(string timeout) {
            if (!StringEqual(timeout, s_Missing)) {
                int wait;
                if (!CommandUtils.TryParseMilliseconds(timeout, out wait)) {
                    SyntaxError("The only valid 'mode wait' values are 'forever' or a non-negative integer.");
                }
                m_Script.DefaultWait = wait;
            }
            ShowInfo("Using wait mode {0}.", CommandUtils.Milliseconds(m_Script.DefaultWait));
        }

        /// <summary>
        /// This setting is stored on the current document rather than on the script, and the echo
        /// reads it back from the document.
        /// </summary>
        public void SetAutoCalcMode(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.CurrentDocument.SetAutoCalcEnabled(true);
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.CurrentDocument.SetAutoCalcEnabled(false);
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid auto-calc mode values are 'true' or 'false'.");
            }
            ShowInfo("Using auto-calc mode {0}.", m_Script.CurrentDocument.AutoCalcEnabled());
        }

        public void SetTimeoutMode(string mode) {
            if (EnoughStringEqual(mode, "error")) {
                m_Script.TimeoutMode = TimeoutModeName.ErrorTimeoutModeName;
            } else if (EnoughStringEqual(mode, "announce")) {
                m_Script.TimeoutMode = TimeoutModeName.AnnounceTimeoutModeName;
            } else if (EnoughStringEqual(mode, "ignore")) {
                m_Script.TimeoutMode = TimeoutModeName.IgnoreTimeoutModeName;
            } else if (EnoughStringEqual(mode, "default")) {
                // "default" restores VirtualEditor.DefaultTimeoutMode rather than a fixed mode.
                m_Script.TimeoutMode = VirtualEditor.DefaultTimeoutMode;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid timeout mode values are Error, Announce, Ignore, or Default.");
            }
            ShowInfo("Using timeout mode {0}.", m_Script.TimeoutMode);
        }

        public void SetSynchronousCallbacksMode(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.CurrentDocument.SetSynchronousCallbacks(true);
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.CurrentDocument.SetSynchronousCallbacks(false);
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid synchronous-callback mode values are 'true' or 'false'.");
            }
            ShowInfo("Using synchronous-callback mode {0}.", m_Script.CurrentDocument.GetSynchronousCallbacks());
        }


        /// <summary>
        /// Stored on the script as CheckUnboxedMode, not on the document.
        /// </summary>
        public void SetCheckUnboxed(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.CheckUnboxedMode = true;
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.CheckUnboxedMode = false;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid check-unboxed mode values are 'true' or 'false'.");
            }
            ShowInfo("Using check-unboxed mode {0}.", m_Script.CheckUnboxedMode);
        }

        public void SetAutoEvalMode(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.AutoEvalMode = true;
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.AutoEvalMode = false;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid auto-eval mode values are 'true' or 'false'.");
            }
            ShowInfo("Using auto-eval mode {0}.", m_Script.AutoEvalMode);
        }

        public void SetVerboseMode(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.Verbose = true;
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.Verbose = false;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid verbose mode values are 'true' or 'false'.");
            }
            ShowInfo("Using verbose mode {0}.", m_Script.Verbose);
        }

        public void SetNearMode(string mode) {
            {
                double fuzz;
                // The value is parsed in the current culture and must be non-negative. It becomes
                // the absolute tolerance of the near predicate, for example 0.01.
                if (double.TryParse(mode, out fuzz)) {
                    if (fuzz < 0) {
                        SyntaxError("The near mode value must be a non-negative real number.");
                    }
                    m_Script.NearMode = fuzz;
                } else if (!StringEqual(mode, s_Missing)) {
                    SyntaxError("The near mode value must be a non-negative real number.");
                }
                ShowInfo("Using near mode {0}.", m_Script.NearMode);
            }
        }

        public void SetFuzzMode(string mode) {
            {
                double fuzz;
                if (double.TryParse(mode, out fuzz)) {
                    // The fuzz value must lie in [0,1). The =~, below~ and above~ predicates pass
                    // half of it to Value.NearlyEqual, so 0.1 gives 0.05.
                    if (fuzz < 0 || fuzz >= 1) {
                        SyntaxError("The only valid fuzz mode values are numbers in the interval [0,1).");
                    }
                    m_Script.FuzzMode = fuzz;
                } else if (!StringEqual(mode, s_Missing)) {
                    SyntaxError("The only valid fuzz mode values are numbers in the interval [0,1).");
                }
                ShowInfo("Using fuzz mode {0}.", m_Script.FuzzMode);
            }
        }

        /// <summary>
        /// Stored as the document option strict_comparisons, the same setting that 'option
        /// strict_comparisons' reads and writes.
        /// </summary>
        public void SetExactEqualityMode(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.CurrentDocument.SetOption("strict_comparisons", true);
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.CurrentDocument.SetOption("strict_comparisons", false);
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid exact-equality mode values are 'true' or 'false'.");
            }
            ShowInfo("Using exact-equality mode {0}.", m_Script.CurrentDocument.GetOption("strict_comparisons"));
        }
        public void SetLegacyMode(string mode) {
            {
                int value;
                // Any integer is accepted and stored as the document option legacy_mode, without a
                // range check.
                if (int.TryParse(mode, out value)) {
                    m_Script.CurrentDocument.SetOption("legacy_mode", value);
                } else if (!StringEqual(mode, s_Missing)) {
                    SyntaxError("Legacy mode must be an integer.");
                }
                ShowInfo("Using legacy mode {0}.", m_Script.CurrentDocument.GetOption("legacy_mode"));
            }
        }

        public void SetDisplayMode(string mode) {
            // The three names are tested in this order, and the echo shows the script's
            // DisplayMode whether or not it changed.
            if (EnoughStringEqual(mode, "String", 2)) {
                m_Script.DisplayMode = DisplayModeName.StringDisplayModeName;
            } else if (EnoughStringEqual(mode, "SimplifiedXML", 2)) {
                m_Script.DisplayMode = DisplayModeName.SimplifiedXmlDisplayModeName;
            } else if (EnoughStringEqual(mode, "UnsimplifiedXML")) {
                m_Script.DisplayMode = DisplayModeName.UnsimplifiedXmlDisplayModeName;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid display mode values are 'String', 'SimplifiedXML', 'UnsimplifiedXML'.");
            }
            ShowInfo("Using display mode {0}.", m_Script.DisplayMode);
        }

        public void SetUnitSystemMode(string mode) {
            if (StringEqual(mode, s_Missing)) {
                ShowInfo("Using unit-system mode {0}.", m_Script.CurrentDocument.UnitSystem);
            } else {
                UnitSystem us = UnitSystem.SI;
                try {
                    // Enum.Parse ignores case here and also accepts a numeric string. On an
                    // unknown name, every UnitSystem member is listed in the error.
                    us = (UnitSystem) System.Enum.Parse(typeof(UnitSystem), mode, true);
                } catch (ArgumentException) {
                    StringBuilder sb = new StringBuilder();
                    foreach (UnitSystem value in System.Enum.GetValues(typeof(UnitSystem))) {
                        if (sb.Length != 0) {
                            sb.Append(", ");
                        }
                        sb.AppendFormat("'{0}'", value.ToString());
                    }
                    SyntaxError("The only valid unit-system values are {0}.", sb.ToString());
                }
                // A successful change goes through the document's import request and is not
                // echoed; only the no-argument form shows the current system.
                m_Script.CurrentDocument.UpdateImportRequest(us);
            }
        }

        public void SetShowAssertPredicateMode(string pred) {
            if (!StringEqual(pred, s_Missing)) {
                // Only the exact strings "=" and "=~" are accepted, with no abbreviation and no
                // negated form.
                if (pred == "=~" || pred == "=") {
                    m_Script.ShowAssertPredicate = pred;
                } else {
                    SyntaxError("That predicate cannot be used here.");
                }
            }
            ShowInfo("Using show-assert-predicate mode: {0}", m_Script.ShowAssertPredicate);
        }

        public void SetMatrixDirection(string mode) {
            if (EnoughStringEqual(mode, "RowMajor")) {
                m_Script.MatrixDirection = MatrixDirectionName.RowMajorDirection;
            } else if (EnoughStringEqual(mode, "ColumnMajor")) {
                m_Script.MatrixDirection = MatrixDirectionName.ColumnMajorDirection;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid matrix-direction modes are 'RowMajor' and 'ColumnMajor'.");
            }
            ShowInfo("Using matrix-direction mode {0}.", m_Script.MatrixDirection);
        }

        public void SetShowScalarMode(string mode) {
            if (EnoughStringEqual(mode, "multiple")) {
                m_Script.ShowScalarMode = ShowScalarModeName.ShowScalarMultipleName;
            } else if (EnoughStringEqual(mode, "single")) {
                m_Script.ShowScalarMode = ShowScalarModeName.ShowScalarSingleName;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid show-scalar modes are 'Multiple' and 'Single'.");
            }
            ShowInfo("Using show-scalar mode {0}.", m_Script.ShowScalarMode);
        }

        public void SetShowMatrixMode(string mode) {
            if (EnoughStringEqual(mode, "multiple")) {
                m_Script.ShowMatrixMode = ShowMatrixModeName.ShowMatrixMultipleName;
            } else if (EnoughStringEqual(mode, "single")) {
                m_Script.ShowMatrixMode = ShowMatrixModeName.ShowMatrixSingleName;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid show-matrix modes are 'Multiple' and 'Single'.");
            }
            ShowInfo("Using show-matrix mode {0}.", m_Script.ShowMatrixMode);
        }

        public void SetShowExecutionTime(string mode) {
            if (EnoughStringEqual(mode, "true")) {
                m_Script.ShowExecutionTime = true;
            } else if (EnoughStringEqual(mode, "false")) {
                m_Script.ShowExecutionTime = false;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid show-time mode values are 'true' or 'false'.");
            }
            ShowInfo("Using show-time mode {0}.", m_Script.ShowExecutionTime);
        }

        public void SetInputMode(string mode) {
            if (EnoughStringEqual(mode, "Mathcad")) {
                m_Script.InputMode = InputModeName.InputAsMathcadRequest;
            } else if (EnoughStringEqual(mode, "RL")) {
                m_Script.InputMode = InputModeName.InputAsRequestLanguageRequest;
            } else if (!StringEqual(mode, s_Missing)) {
                SyntaxError("The only valid input modes are 'Mathcad' and 'RL'.");
            }
            ShowInfo("Using input mode {0}.", m_Script.InputMode);
        }

        public void DoAssertPredicate(bool bBreak, string quality, string locator, string test_name, string expected, string actual) {
            DoAssertPredicate(bBreak, quality, locator, test_name, expected, actual, true);
        }

        /// <summary>
        /// ExecuteTest returns the result with any '!' already applied, so an actual_result of
        /// false always means failure. bExplicit is false for the errmsg assertions that the value
        /// and part subjects insert before their own test, and it changes the wording of the
        /// failure.
        /// </summary>
        public void DoAssertPredicate(bool bBreak, string quality, string locator, string test_name, string expected, string actual, bool bExplicit) {
            bool invert;
            bool actual_result = ExecuteTest(test_name, actual, expected, out invert);
            bool expected_result = invert;
            // expected_result equals invert, so this fires exactly when the underlying predicate
            // returned false for two identical strings, whether or not it was negated. For
            // example, "=" returning false on "a" and "a" would be flagged.
            if (actual_result==expected_result && actual.Equals(expected)) {
                ShowInfo("Strange {0}predicate ({1}) returned {2} for two equal strings.", invert ? "inverted " : "", test_name, expected_result);
            }
            if (!actual_result) {
                string kind = (bExplicit) ? "assert" : "(implied) assert";
                // The locator names the position or option under test; without one, the message
                // omits that field. Expected and actual pass through FileUtils.ContractUnicode
                // before display.
                if (locator == null) {
                    AssertionFailed(
                        bBreak,
                        bExplicit,
"Failing {0} {1} {2}\n Expected = {3}\n Actual =   {4}",
                        kind,
                        quality,
                        test_name,
                        FileUtils.ContractUnicode(expected),
                        FileUtils.ContractUnicode(actual)
                        );
                } else {
                    AssertionFailed(
                        bBreak,
                        bExplicit,
"Failing {0} {1} {2} {3}\n Expected = {4}\n Actual =   {5}",
                        kind,
                        quality,
                        locator,
                        test_name,
                        FileUtils.ContractUnicode(expected),
                        FileUtils.ContractUnicode(actual)
                        );
                }
            } else {
                AssertionSucceeded();
            }
        }

        public void DoEdit(EditingModeName mode) {
            // The request is taken from the first argument after ArgCheck(1), and no value is set.
            ArgCheck(1);
            DoEdit(mode, m_Arg1, null);
        }

        public void DoEdit(EditingModeName mode, string request) {
            DoEdit(mode, request, null);
        }

        public void DoEdit(EditingModeName mode, string request, string value_spec) {
            string original_request = request;
            // A request typed in another input mode (mode input Mathcad) is translated to RL; a
            // changed request is replaced in the saved script by its translated RL text and the
            // original command.
            if (request.Length > 0) request = CommandUtils.ToRL(request, m_Script.InputMode);
            // StartRequest receives request by reference and may replace it. Comparing with the
            // untranslated original therefore catches both the RL translation and any such
            // replacement. An empty request, as from the add-region commands, is never translated.
            m_Script.CurrentDocument.StartRequest(ref request, mode, value_spec);
            if (!request.Equals(original_request)) {
                m_Script.ClearCommandsToSave();
                m_Script.QueueToSave(string.Format("// RL = {0}", request));
                string mode_name = mode.ToString();
                m_Script.QueueToSave(string.Format("{0} {1}", mode_name, original_request));
            }
        }

        /// <summary>
        /// With no argument the view is of "here". "all" and "near" are handled before
        /// ParseLocation, so they are never read as position names.
        /// </summary>
        public void DoView(bool wait) {
            ArgCheck(0, 1);
            string where = (m_Nargs == 0) ? "here" : m_Arg1;
            int location;
            int currentLocation = m_Script.CurrentDocument.Cursor;
            int activeSize = m_Script.CurrentDocument.ActiveSize;
            // A position written without a leading digit, such as "prev" or "+1", asks for
            // relative display; "3" asks for absolute display.
            bool preferreRelative = !Char.IsDigit(where[0]);
            if (StringEqual(where, "all")) {
                DoViewAll(wait);
            } else if (StringEqual(where, "near")) {
                DoViewNear(wait);
            } else if (ParseLocation(where, false, out location, true)) {
                DoViewAt(wait, location, preferreRelative);
            } else {
                SyntaxError("Command '{0}' expected 'near', 'all' or " + s_PositionSpecifierDescription + ".", m_Command);
            }
        }

        /// <summary>
        /// The document reports its state through the StringNoticer delegate, which here only
        /// queues each string, and ProcessAssertions then queues them for saving. The wait flag is
        /// passed for both of the document's wait-related parameters.
        /// </summary>
        public void DoViewAt(bool wait, int location, bool prefer_relative) {
            Queue<String> assertions = new Queue<String>();
            StringNoticer sn = new StringNoticer(assertions.Enqueue);
            m_Script.CurrentDocument.NoteDocumentStateForTestingAt(sn, location, wait, wait, prefer_relative);
            ProcessAssertions(assertions);
        }

        public void DoViewNear(bool wait) {
            bool prefer_relative = true;
            Queue<String> assertions = new Queue<String>();
            StringNoticer sn = new StringNoticer(assertions.Enqueue);
            m_Script.CurrentDocument.NoteDocumentStateNearbyForTesting(sn, wait, wait, prefer_relative);
            ProcessAssertions(assertions);
        }

        public void DoViewAll(bool wait) {
            Queue<String> assertions = new Queue<String>();
            StringNoticer sn = new StringNoticer(assertions.Enqueue);
            m_Script.CurrentDocument.NoteDocumentStateForTesting(sn, wait, wait);
            ProcessAssertions(assertions);
        }

        /// <summary>
        /// Clears the commands queued for saving and queues the generated assertion lines in their
        /// place.
        /// </summary>
        public void ProcessAssertions(Queue<String> assertions) {
            m_Script.ClearCommandsToSave();
            foreach (string assertion in assertions) {
                m_Script.QueueToSave(assertion);
            }
        }

        /// <summary>
        /// Accepts "pos", "pos@a" or "pos@a,b". The first number after '@' goes to depth and the
        /// optional second to index, both defaulting to 0, so "5@1" gives position 5, depth 1 and
        /// index 0. More than one '@', an extra comma, or a non-integer is a syntax error.
        /// </summary>
        int ToErrorLocation(string loc, out int depth, out int index) {
            string location = loc;
            index = 0;
            depth = 0;
            if(location.IndexOf('@') >= 0){
                string aString;
                string[] loci = location.Split('@');
                location = loci[0];
                if (loci.Length != 2) {
                    SyntaxError("Bad error location: {0}", loc);
                }
                aString = loci[1];
                string[] rest = aString.Split(',');
                if (rest.Length == 0 || rest.Length >2) {
                    SyntaxError("Bad error location: {0}", loc);
                }
                if(!int.TryParse(rest[0], out depth)){
                    SyntaxError("Bad error location: {0}", loc);
                }
                if (rest.Length == 2 && !int.TryParse(rest[1], out index)) {
                    SyntaxError("Bad error location: {0}", loc);
                }
            }
            return ToLocation(location, false);
        }

        /// <summary>
        /// allow_end admits "end" and the value ActiveSize, one past the last region. A false
        /// result from ParseLocation leads to the generic position message, and n stays -1.
        /// </summary>
        int ToLocation(string what, bool allow_end) {
            int n = -1;
            if(!ParseLocation(what, allow_end, out n, true)) {
                SyntaxError("Position must be " + s_PositionSpecifierDescription + ".");
            }
            return n;
        }

        int ToLocation(string what, out List<Pair> indexList, bool allow_end) {
            int n = -1;
            if (!ParseLocation(what, allow_end, out n, out indexList, true)) {
                SyntaxError("Position must be " + s_PositionSpecifierDescription + ".");
            }
            return n;
        }

        // e.g. "37@3,1|2,2|0,0", where "37" is the location and "3,1", "2,2", "0,0" are indices "index, depth"
        bool ParseLocation(string what, bool allow_end, out int n, out List<Pair> indexList, bool throw_errors) {
            // Splits off the '@' suffix: "37@3,1|2,2" gives location 37 and the pairs (3,1) and
            // (2,2). A pair without a comma gets 0 as its second number, and the part before '@'
            // goes through the single-position overload.
            string[] parts = what.Split("@".ToCharArray());
            n = -1;
            indexList = new List<Pair>();
            if (parts.Length > 2) {
                if (throw_errors) {
                    SyntaxError("Too many '@'s");
                }
                return false;
            }
            if (!ParseLocation(parts[0], allow_end, out n, throw_errors)) {
                return false;
            }
            if (parts.Length < 2) {
                return true;
            }
            string[] iArray = parts[1].Split("|".ToCharArray()); // each i in the list is <index,depth>
            foreach(string i in iArray) {
                string[] p = i.Split(",".ToCharArray());
                if (p.Length > 2) {
                    if (throw_errors) {
                        SyntaxError("Too many ','s");
                    }
                    return false;
                }
                Pair pair = new Pair(0, 0);
                pair.First = Convert.ToInt32(p[0]);
                if (p.Length > 1) {
                    pair.Second = Convert.ToInt32(p[1]);
                }
                indexList.Add(pair);
            }
            return true;
        }

        /// <summary>
        /// Resolves a position name or number to an index at the current level. Names return at
        /// once: prev, here/this/. and next are relative to the cursor, first is 0, last is
        /// ActiveSize-1, and end is ActiveSize but only when allow_end is set. Anything else is
        /// read as an integer, and a signed integer is relative. The method returns true when n
        /// ends up non-negative.
        /// </summary>
        bool ParseLocation(string loc, bool allow_end, out int n, bool throw_errors) {
            string where = loc;
            n = -1;
            int currentLocation = m_Script.CurrentDocument.Cursor;
            int activeSize = m_Script.CurrentDocument.ActiveSize;
            if (StringEqual(where, "prev")) {
                n = currentLocation - 1;
                return true;
            } else if (StringEqual(where, "here") || StringEqual(where, "this") || StringEqual(where, ".")) {
                n = currentLocation;
                return true;
            } else if (StringEqual(where, "next")) {
                n = currentLocation + 1;
                return true;
            } else if (StringEqual(where, "first")) {
                n = 0;
                return true;
            } else if (StringEqual(where, "last")) {
                // For an empty document, last gives 0 rather than -1.
                n = activeSize;
                if (n > 0) {
                    n = n - 1;
                }
                return true;
            } else if (allow_end && StringEqual(where, "end")) {
                n = activeSize;
                return true;
            } else {
                bool relative = false;
                bool numeric = true;
                // A '.' before a sign is dropped, so ".+2" and "+2" both mean two past the cursor.
                // With the cursor at 4, "-1" gives 3, while "3" gives 3 absolutely.
                if (where.StartsWith(".+") || where.StartsWith(".-")) {
                    where = where.Substring(1);
                    relative = true;
                }
                if (where.StartsWith("+") || where.StartsWith("-")) {
                    relative = true;
                }
                try {
                    n = Convert.ToInt32(where);
                    if (relative) {
                        n = currentLocation + n;
                    }
                } catch (Exception) {
                    numeric = false;
                }
                // Numeric positions must lie in 0..ActiveSize when allow_end is set, and in
                // 0..ActiveSize-1 otherwise; with ActiveSize 5, "5" is accepted only by callers
                // that allow end. A non-number leaves n at -1 and so also lands here, where the
                // message is chosen by what was typed.
                if (allow_end && (n < 0 || n > activeSize) || !allow_end && (n < 0 || n >= activeSize)) {
                    if (throw_errors) {
                        if (!numeric) {
                            if (!allow_end && StringEqual(where, "end")) {
                                SyntaxError("'end' is a position name, but not a region name.");
                            } else if (where.Length > 0 && Char.IsLetter(where[0])) {
                                if (allow_end) {
                                    SyntaxError("Invalid relative position.  Try 'first', 'prev', 'here', 'next', 'last', or 'end'.");
                                } else {
                                    SyntaxError("Invalid region name.  Try 'first', 'prev', 'this', 'next', or 'last'.");
                                }
                            } else {
                                SyntaxError("Invalid position \"{0}\".  Use (absolute) <n> or (relative) +<n> or -<n>.", where);
                            }
                        } else if (!allow_end && activeSize == 0) {
                            SyntaxError("Invalid position \"{0}\". (Currently there are no valid numeric positions.)", where);
                        } else if (n < 0) {
                            SyntaxError("Invalid {0}position \"{1}\". (Designated position was negative.)", relative ? "relative " : "", where);
                        } else {
                            SyntaxError("Invalid {0}position \"{1}\". (Designated position must be {2} {3}.)", relative ? "relative " : "", where, allow_end ? "less than or equal to" : "less than", activeSize);
                        }
                    }
                    // A rejected position always ends as -1 and false when throw_errors is off.
                    n = -1;
                }
            }
            return n >= 0;
        }


        /// <summary>
        /// The cursor may sit at ActiveSize, the end position, where no region exists. Commands
        /// that act on the region at the cursor use this check to refuse that case.
        /// </summary>
        void CheckExistingLocation(int cursor) {
            int activeSize = m_Script.CurrentDocument.ActiveSize;
            if (cursor == activeSize) {
                SyntaxError("No region at position {0}.", cursor);
            }
        }



        /// <summary>
        /// The bool result is discarded. With throw_errors true, an invalid position is reported
        /// through SyntaxError, and "end" is refused because allow_end is false.
        /// </summary>
        void ParseExistingRegion(string what, out int n) {
            ParseLocation(what, false, out n, true);
        }

        /// <summary>
        /// Returns null for an unknown topic, because Hashtable yields null for a missing key.
        /// </summary>
        static string DocumentationForTopic(string topic) {
            return (string) s_DocumentationTable[topic];
        }
    }
}
