/*
 * Implements the script commands. Each command is a public method marked with a HandlerFor
 * attribute whose name and help text the static constructor registers, and it usually reads its
 * operands from the m_ArgN fields after an ArgCheck or MinArgCheck. Most handlers act on
 * m_Script.CurrentDocument or m_Script.Supervisor: they edit requests through DoEdit, resolve
 * positions through ParseLocation and ToLocation, and change settings through the mode setters.
 * The assert and insist commands dispatch on a subject word, fetch the actual value from the
 * document, and pass it with the expected text to DoAssertPredicate; on failure, the value and
 * errmsg subjects add diagnostic hints before rethrowing. Other handlers manage documents,
 * components, script disabling, waiting, help output and the XML test record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web.UI;
using System.Xml.XPath;
using Engine.Command;
using Engine.Misc;

using Mathcad;

using Mathcad.Automation;

namespace Engine.Test {
    partial class EngineCommand : ScriptCommand {

        [HandlerFor("add-a*fter", @"
  add-after <request>
    Insert a new request at the current cursor position using AddAfter.
  add-after <request> and set <value>
    Insert a new request at the current cursor position using AddAfterAndSet.")]
        [UsesInterface("add-after", "AddAfter,AddAfterAndSet")]
        public void OnAddAfter() {
            // The one-argument form inserts the request alone. A longer form must read "<request>
            // and set <value>" with exactly four arguments, e.g. add-after x:=1 and set 3, whose
            // fourth argument, 3, becomes the value passed to DoEdit with the AddAfterAndSet mode.
            if (m_Nargs == 0) { SyntaxError(s_add_syntax, m_Command); return; }
            if (m_Nargs > 1) {
                if (m_Arg2 != "and" || m_Arg3 != "set") { SyntaxError(s_add_syntax, m_Command); }
                ArgCheck(4);
                DoEdit(EditingModeName.AddAfterAndSetModeName, m_Arg1, m_Arg4);
            } else {
                ArgCheck(1);
                DoEdit(EditingModeName.AddAfterModeName, m_Arg1);
            }
        }

        [HandlerFor("add-b*efore", @"
  add-before <request>
    Insert a new request at the current cursor position using AddBefore.
  add-before <request> and set <value>
    Insert a new request at the current cursor position using AddBeforeAndSet.")]
        [UsesInterface("add-before", "AddBefore,AddBeforeAndSet")]
        public void OnAddBefore() {
            // Same argument rules as add-after, using the AddBefore and AddBeforeAndSet editing
            // modes.
            if (m_Nargs == 0) { SyntaxError(s_add_syntax, m_Command); return; }
            if (m_Nargs > 1) {
                if (m_Arg2 != "and" || m_Arg3 != "set") { SyntaxError(s_add_syntax, m_Command); }
                ArgCheck(4);
                DoEdit(EditingModeName.AddBeforeAndSetModeName, m_Arg1, m_Arg4);
            } else {
                ArgCheck(1);
                DoEdit(EditingModeName.AddBeforeModeName, m_Arg1);
            }
        }

        [UsesInterface("add-region-before", "AddRegionBefore")]
        [HandlerFor("add-region-before", @"
    add-region-before
      Insert a new region using AddRegionBefore.")]
        public void OnAddRegionBefore() {
            // The empty request makes DoEdit skip RL translation, so nothing in the saved script
            // is rewritten for the add-region commands.
            if (m_Nargs != 0) { SyntaxError("AddRegionBefore takes no arguments"); return; }
            DoEdit(EditingModeName.AddRegionBeforeModeName, "");
        }

        [UsesInterface("add-region-after", "AddRegionAfter")]
        [HandlerFor("add-region-after", @"
    add-region-after
      Insert a new region using AddRegionAfter.")]
        public void OnAddRegionAfter() {
            if (m_Nargs != 0) { SyntaxError("AddRegionAfter takes no arguments"); return; }
            DoEdit(EditingModeName.AddRegionAfterModeName, "");
        }

        [UsesInterface("add-child", "AddChild,AddChildAndSet")]
        [HandlerFor("add-ch*ild", @"
  add-child <request>
    Insert a new request at the current cursor position using AddChild.
  add-child <request> and set <value>
    Insert a new request at the current cursor position using AddChildAndSet.")]
        public void OnAddChild() {
            // Same argument rules as add-after. The one-argument form uses AddChildAfterModeName,
            // the mode spawn also uses, and the and-set form uses AddChildModeName.
            if (m_Nargs == 0) { SyntaxError(s_add_syntax, m_Command); return; }
            if (m_Nargs > 1) {
                if (m_Arg2 != "and" || m_Arg3 != "set") { SyntaxError(s_add_syntax, m_Command); }
                ArgCheck(4);
                DoEdit(EditingModeName.AddChildModeName, m_Arg1, m_Arg4);
            } else {
                ArgCheck(1);
                DoEdit(EditingModeName.AddChildAfterModeName, m_Arg1);
            }

        }

        [HandlerFor("alias", @"
  alias <pos> <name>
    Assign an alias <name> to the region at position <pos>.
    NOTE: There is presently not a use for such an alias,
          but later there will be.")]
        [UsesInterface("alias", "")]
        public void OnAlias() {
            // With two arguments the alias is set, and any exception from SetUserAlias is reported
            // as a syntax error; with one argument the alias is read back. Either way the
            // resulting alias is echoed. The position is checked by ToLocation first, so "end" is
            // refused.
            ArgCheck(1, 2);
            string where = m_Arg1;
            string name = m_Arg2;
            int location = ToLocation(where, false);
            if (m_Nargs == 2) {
                try {
                    m_Script.Supervisor.CurrentDocument.SetUserAlias(location, name);
                } catch (Exception e) {
                    SyntaxError(e.Message);
                }
            } else {
                name = m_Script.Supervisor.CurrentDocument.GetUserAlias(location);
            }
            ShowInfo("Alias for {0} is: {1}", where, name);
        }

        [UsesInterface("insist", "")]
        [HandlerFor("insist", @"
  insist <arg1> <arg2>...
    Like 'assert <arg1> <arg2>...' but does a debugger break upon failures.")]
        public void OnInsist() {
            // insist differs from assert only in the bBreak flag, which DoAssertPredicate passes
            // on to AssertionFailed.
            OnAssertInternal(true);
        }

        [HandlerFor("assert", @"
  assert auto-calc = {True|False}
    Assert that Mathcad's AutoCalc functionality is on or off.
  assert builtins = <names>
    Assert that the set of builtins established are <names>.
    The names are comma-separated.
  assert busy = {True|False}
    Assert that the engine's IsBusy propery is True or False.
  assert component-value <place> in <n> = <val>
    Assert that the value of location <place> in component <n> is <val>.
  assert culture = <name>
    Assert that the CurrentCulture is <name>.
  assert cursor = <n>
    Assert that the document cursor is at position <n>.
  assert errloc <pos>[@<index>,<depth>] = <n>
    Assert that the locus of the error in the express is <n>.
  assert errmsg <pos>[@<index>,<depth>] = <msg>
    Assert that the last result was an error of the indicated kind.
  assert errors <pos> = <nestings>
    Assert that the region at position <pos> has errors described by <nestings>,
    a comma-separated list of nesting depths of each error for the region.
  assert errreg <pos>[@<index>,<depth>] = <region>
    Assert that the region associated with the offending operator is <region>.
  assert errtag <pos>[@<index>,<depth>] = <tag>
    Assert that the tag associated with the offending operator is <tag>.
    Testing this is meaningful only if you've hard-coded a tag into your script.
  assert imagpart <pos> <predicate> <text>
    Assert that imag part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert input <pos> <predicate> <text>
    Assert that input at position <pos> is <text>.
    according to <predicate> (usually '=', but see 'help predicates').
  assert labels <pos> <predicate> <text>
    Assert that the resolved labels at <pos> are <text>
    according to <predicate> (often '=' or 'line=' or 'labels=', but
    see 'help predicates').
  assert math-schema = {Classic|Prime2|<n>}
    Assert that the current math schema is equal to the given schema.
  assert message-queue-size = <n>
    Assert that the document cursor is at position <n>.
  assert name = <name>
    Assert that the document name is <name>.
  assert option <name> = <value>
    Assert that the current setting of option <name> is <value>.
  assert ready <pos> = {True|False}
    Assert that the indicated value is done computing.
  assert realpart <pos> <predicate> <text>
    Assert that real part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert size = <n>
    Assert that the document size is <n>.
  assert synchronous-callbacks = {True|False}
    Assert that synchronous callbacks are on or off.
  assert time <pos> <predicate> <time> {calibrated|raw}
    Assert that the raw or calibrated time is a certain value.
    A calibrated value is the only value likely to have any meaning on another machine,
    although this entire feature is experimental.
  assert unitpart <pos> <predicate> <text>
    Assert that unit part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert unit-system = <name>
    Assert that the document unit system is <name>.
  assert up-to-date = {True|False}
    Assert that the engine's IsUpToDate property is True or False.
  assert value <pos> <predicate> <text>
    Assert that value at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert variable-dependencies <pos> <predicate> <varlist>
    Assert that variable-dependencies at position <pos> is <varlist>
    according to <predicate> (usually '=', but see 'help predicates').
    NOTE: Shows only dependencies involving variables prefixed by 'mc_'.")]
        [UsesInterface("assert", "Automation")]
        public void OnAssert() {
            OnAssertInternal(false);
        }
        /// <summary>
        /// Dispatches on the lower-cased subject in m_Arg1. Subjects about the whole document take
        /// "&lt;subject&gt; &lt;predicate&gt; &lt;expected&gt;", while subjects about one position
        /// take the position as their second argument. Subjects checked with MinArgCheck gather the
        /// expected text from a fixed argument onward with CommandArgsFrom, so that text may
        /// contain spaces.
        /// </summary>
        public void OnAssertInternal(bool bBreak) {
            string subject = m_Arg1.ToLowerInvariant();
            bool realpart = subject.Equals("realpart");
            bool imagpart = subject.Equals("imagpart");
            bool unitpart = subject.Equals("unitpart");
            switch (subject) {
                case "unit-system": {
                        ArgCheck(3);
                        // For the unit system, a plain "=" is replaced by "=case-insensitive", so
                        // "assert unit-system = si" matches whatever casing UnitSystem.ToString()
                        // returns. Other predicates are used as given.
                        DoAssertPredicate(bBreak, subject, null, m_Arg2 == "=" ? "=case-insensitive" : m_Arg2, m_Arg3, m_Script.CurrentDocument.UnitSystem.ToString());
                        break;
                    }
                case "auto-calc": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.AutoCalcEnabled().ToString());
                        break;
                    }
                case "synchronous-callbacks": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.GetSynchronousCallbacks().ToString());
                        break;
                    }
                case "math-schema": {
                        ArgCheck(3);
                        // The expected schema goes through parseMathSchemaVersion, so "Prime2"
                        // compares as "50" and "Classic" as "40" against the current
                        // Value.MathNamespaceUriVersion.
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, parseMathSchemaVersion(m_Arg3).ToString(), Value.MathNamespaceUriVersion.ToString());
                        break;
                    }
                case "message-queue-size": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.GetMessageQueueSize().ToString());
                        break;
                    }
                case "busy": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.IsBusy().ToString());
                        break;
                    }
                case "up-to-date": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.IsUpToDate().ToString());
                        break;
                    }
                case "cursor": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.Cursor.ToString());
                        break;
                    }
                case "builtins": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.BuiltinVariablesString());
                        break;
                    }
                case "culture": {
                        ArgCheck(3);
                        // Formatting a CultureInfo yields its name, such as "en-US", so that is
                        // what the expected text must contain.
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, string.Format("{0}", System.Threading.Thread.CurrentThread.CurrentCulture));
                        break;
                    }
                case "name": {
                        MinArgCheck(3);
                        // The expected name is taken from the third argument onward, so a document
                        // name with spaces can be asserted without quoting each word.
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, CommandArgsFrom(3), m_Script.CurrentDocument.Name);
                        break;
                    }
                case "size": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.ActiveSize.ToString());
                        break;
                    }
                case "workers": {
                        ArgCheck(3);
                        DoAssertPredicate(bBreak, subject, null, m_Arg2, m_Arg3, m_Script.CurrentDocument.WorkerThreads.ToString());
                        break;
                    }
                case "option": {
                        ArgCheck(4);
                        string optionName = m_Arg2;
                        object option = m_Script.CurrentDocument.GetOption(optionName);
                        // A null option value counts as a failure rather than a comparison. The
                        // option name is passed as the locator so that it appears in the failure
                        // message.
                        if (option == null) {
                            Fail("Unable to get option value named {0}", optionName);
                        }
                        DoAssertPredicate(bBreak, subject, optionName, m_Arg3, m_Arg4, option.ToString());
                        break;
                    }
                case "component-value": {
                        ArgCheck(6);
                        string place = m_Arg2;
                        string in1 = m_Arg3;
                        string component_ref = m_Arg4;
                        string eq = m_Arg5;
                        string expected = m_Arg6;
                        // Six arguments are required, "component-value <place> in <n> = <val>",
                        // where the fifth is the predicate and need not be "=".
                        if (in1 != "in") {
                            SyntaxError("Syntax is: assert component-value <place> in <n> = <val>");
                        }
                        int component_id;
                        IMathcadComponent comp = FindRegisteredComponent(component_ref, out component_id);
                        string actual;
                        try {
                            // The component is locked only around the read, and the finally block
                            // releases it even when GetValue throws.
                            comp.LockComponent();
                            actual = comp.GetValue(place).ToString();
                        } finally {
                            comp.UnlockComponent();
                        }
                        DoAssertPredicate(bBreak, subject, String.Format("{0} in {1}", place, component_ref), eq, expected, actual);
                        break;
                    }
                case "ready": {
                        // The expected text starts at the fourth argument, and the actual
                        // readiness is "True" or "False" from bool.ToString().
                        MinArgCheck(4);
                        int location = ToLocation(m_Arg2, false);
                        bool actual = m_Script.CurrentDocument.IsReady(location);
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, CommandArgsFrom(4), actual.ToString());
                        break;
                    }
                case "variable-dependencies": {
                        MinArgCheck(4);
                        int location = ToLocation(m_Arg2, false);
                        string actual = m_Script.CurrentDocument.VariableDependenciesString(location);
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, CommandArgsFrom(4), actual.ToString());
                        break;
                    }
                case "dependencies": {
                        MinArgCheck(4);
                        int location = ToLocation(m_Arg2, false);
                        string actual = m_Script.CurrentDocument.DependenciesString(location);
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, CommandArgsFrom(4), actual.ToString());
                        break;
                    }
                case "variable-dependents": {
                        MinArgCheck(5);
                        string varName = m_Arg2;
                        string position = m_Arg3;
                        // The second argument is converted with ToLocation although its local is
                        // named varName, and the third is handed unchanged to
                        // VariableDependentsString.
                        string predicate = m_Arg4; string test = CommandArgsFrom(5);
                        string actual = m_Script.CurrentDocument.VariableDependentsString(ToLocation(varName, false), position);
                        DoAssertPredicate(bBreak, subject, varName, predicate, test, actual.ToString());
                        break;
                    }
                case "dependents": {
                        MinArgCheck(5);
                        string position = m_Arg2; string refinement = m_Arg3; string predicate = m_Arg4; string test = CommandArgsFrom(5);
                        string actual = m_Script.CurrentDocument.DependentsString(ToLocation(position, false), refinement);
                        DoAssertPredicate(bBreak, subject, position, predicate, test, actual.ToString());
                        break;
                    }
                case "time":
                case "calibrated-time": {
                        ArgCheck(4, 5);
                        string location = m_Arg2; string predicate = m_Arg3; string expected = m_Arg4;
                        // raw is true for "calibrated-time". That case requires an earlier
                        // calibrate command and passes SpeedCalibration to ToExecutionTimeString,
                        // while plain "time" uses a calibration of 1.0.
                        bool raw = !subject.Equals("time");
                        double calibration = 1.0;
                        if (raw) {
                            if (m_Script.SpeedCalibrated) {
                                calibration = m_Script.SpeedCalibration;
                            } else {
                                Fail("No calibration has been done.");
                            }
                        }
                        string actual = m_Script.ToExecutionTimeString(m_Script.CurrentDocument.PeekValue(ToLocation(location, false)), calibration);
                        DoAssertPredicate(bBreak, subject, location, predicate, expected, actual.ToString());
                        break;
                    }
                case "input": {
                        MinArgCheck(4);
                        // The actual text is the request stored at the position, read with
                        // RegionRequestStringAt.
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, CommandArgsFrom(4), m_Script.CurrentDocument.RegionRequestStringAt(ToLocation(m_Arg2, false)));
                        break;
                    }
                case "value": {
                        Engine.Command.IDocument doc = m_Script.CurrentDocument;
                        ArgCheck(4);
                        string where = m_Arg2; string predicate = m_Arg3; string expected = m_Arg4;
                        List<Pair> indexList;
                        // An '@' suffix on the position yields the matrix index list used below.
                        int location = ToLocation(where, out indexList, false);
                        IDictionary resultSoFar = doc.PeekValue(location);
                        Exception primaryError = CommandUtils.SelectPrimaryErrorFromDictionary(resultSoFar);
                        string errmsg = CommandUtils.ToErrMsgString(primaryError);
                        string actual = Engine.Command.CommandUtils.Uninitialized;
                        try {
                            // For a non-symbolic region that has an error, an implied errmsg
                            // assertion runs first, so the failure reports the error rather than a
                            // value mismatch. The exemption for "= <null/>" lets a script assert
                            // that a failing region has no value. A secondary message, when the
                            // document has one, replaces the primary error text.
                            if (!doc.IsSymbolicRequest(location) && !errmsg.Equals("NO_ERROR")) {
                                if (predicate != "=" || expected != "<null/>") {
                                    string secondary = OtherErrorMessageAt(location);
                                    if (secondary != null) {
                                        errmsg = secondary;
                                    }
                                    DoAssertPredicate(bBreak, "errmsg", where, "=", "NO_ERROR", errmsg, false);
                                }
                            }

                            // With an '@' index list, the region's result must be a MatrixValue,
                            // and only the addressed element is compared.
                            if (indexList.Count > 0) {
                                IDictionary dict = doc.PeekValue(location);
                                if (dict == null) { Fail(s_msg_PrematureMatrixDestructuring); }
                                MatrixValue mv = dict[AbstractValue.ResultKeyString] as MatrixValue;
                                if (mv == null) { Fail(s_msg_InappropriateMatrixDestructuring); }
                                actual = CommandUtils.ToDisplayMatrixElement(mv, indexList, m_Script.DisplayMode != DisplayModeName.UnsimplifiedXmlDisplayModeName);
                                DoAssertPredicate(bBreak, subject, where, predicate, expected, actual);
                            }
                            else {
                                actual = m_Script.ToDisplayString(doc.PeekValue(location));
                                DoAssertPredicate(bBreak, subject, where, predicate, expected, actual);
                            }
                        } catch (Engine.Command.AssertionFailure e) {
                            // Hints are added to the failure before it is rethrown; errmsg and the
                            // actual text decide which hints ConsiderHinting adds.
                            ConsiderHinting(AssertionType.Value, e, location, resultSoFar, errmsg, actual);

                            throw e;
                        }
                        break;
                    }
                case "realpart": case "imagpart": case "unitpart": {
                        ArgCheck(4);
                        List<Pair> indexList;
                        int location = ToLocation(m_Arg2, out indexList, false);
                        Exception primaryError = CommandUtils.SelectPrimaryErrorFromDictionary(m_Script.CurrentDocument.PeekValue(location));
                        string errmsg = CommandUtils.ToErrMsgString(primaryError);
                        // Unlike the value subject, these subjects fail on any error, with no
                        // exemption for symbolic requests or an expected <null/>.
                        if (!errmsg.Equals("NO_ERROR")) {
                            DoAssertPredicate(bBreak, "errmsg", m_Arg2, "=", "NO_ERROR", errmsg, false);
                        }

                        IScalarValueProxy sv;
                        if (indexList.Count > 0) {
                            IDictionary dict = m_Script.CurrentDocument.PeekValue(location);
                            if (dict == null) { Fail(s_msg_PrematureMatrixDestructuring); }
                            MatrixValue mv = dict[AbstractValue.ResultKeyString] as MatrixValue;
                            if (mv == null) { Fail(s_msg_InappropriateMatrixDestructuring); }
                            sv = CommandUtils.ToValueProxyMatrixElement(mv, indexList, (m_Script.DisplayMode != DisplayModeName.UnsimplifiedXmlDisplayModeName)).AsScalar;
                        }
                        else {
                            IValueProxy vp = m_Script.CurrentDocument.PeekValueProxy(ToLocation(m_Arg2, false), m_Script.DisplayMode != DisplayModeName.UnsimplifiedXmlDisplayModeName);
                            sv = vp == null ? null : vp.AsScalar;
                        }
                        // A value that is not a scalar, or a matrix element that is not one,
                        // leaves sv null and fails here.
                        if (sv == null) { Fail("invalid target for realpart, imagpart, and unitpart asserts"); }
                        if (realpart || imagpart) {
                            // realpart selects the real or the imaginary half in scalarPartXML, so
                            // imagpart passes false.
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.scalarPartXML(sv, realpart));
                        }
                        else {
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.unitPartXML(sv));
                        }
                        break;
                    }
                case "errmsg": case "errmsg-new": {
                        MinArgCheck(4);
                        // errmsg-new passes new_errors as true to both PeekValue and
                        // SelectErrorFromDictionary, while plain errmsg passes false.
                        bool new_errors = "errmsg-new".Equals(subject, StringComparison.InvariantCultureIgnoreCase);
                        int index;
                        int depth;
                        // The position may carry an '@' suffix parsed by ToErrorLocation, as in
                        // "assert errmsg 3@1 = ...".
                        int resultLocation = ToErrorLocation(m_Arg2, out index, out depth);
                        IDictionary resultSoFar = m_Script.CurrentDocument.PeekValue(resultLocation, new_errors);
                        Exception e = CommandUtils.SelectErrorFromDictionary(resultSoFar, index, depth, new_errors);
                        string actual = CommandUtils.ToErrMsgString(e);
                        try {
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, CommandArgsFrom(4), actual);
                        } catch (Engine.Command.AssertionFailure f) {
                            // On failure, the region's displayed value is passed to
                            // ConsiderHinting so that a hint can show a value was present where an
                            // error was expected.
                            string value_part = m_Script.ToDisplayString(m_Script.CurrentDocument.PeekValue(resultLocation));
                            ConsiderHinting(AssertionType.ErrorMessage, f, resultLocation, resultSoFar, actual, value_part);
                            throw f;
                        }
                        break;
                    }
                case "errloc": {
                        ArgCheck(4);
                        int index;
                        int depth;
                        int resultLocation = ToErrorLocation(m_Arg2, out index, out depth);
                        Exception e = CommandUtils.SelectErrorFromDictionary(m_Script.CurrentDocument.PeekValue(resultLocation), index, depth, false);
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.ToErrLocString(e));
                        break;
                    }
                case "errreg": {
                        ArgCheck(4);
                        IDocument doc = m_Script.CurrentDocument;
                        // The option is cast to bool, so errreg works only while 16_bit_tags is
                        // on; otherwise it is a syntax error.
                        if ((bool) doc.GetOption("16_bit_tags")) {
                            int index;
                            int depth;
                            int resultLocation = ToErrorLocation(m_Arg2, out index, out depth);
                            Exception e = CommandUtils.SelectErrorFromDictionary(doc.PeekValue(resultLocation), index, depth, false);
                            string actual = CommandUtils.ToErrRegionNameString(e, doc);
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, actual);
                        } else {
                            SyntaxError("You can only use \"assert errreg\" in option 16_bit_tags.");
                        }
                        break;
                    }
                case "errtag": {
                        ArgCheck(4);
                        int index;
                        int depth;
                        int resultLocation = ToErrorLocation(m_Arg2, out index, out depth);
                        Exception e = CommandUtils.SelectErrorFromDictionary(m_Script.CurrentDocument.PeekValue(resultLocation), index, depth, false);
                        // The tag format follows the 16_bit_tags option: region tags when the
                        // option is on, plain tags when it is off.
                        if ((bool) m_Script.CurrentDocument.GetOption("16_bit_tags")) {
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.ToErrRegionTagString(e));
                        } else {
                            DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.ToErrTagString(e));
                        }
                        break;
                    }
                case "errors": {
                        ArgCheck(4);
                        // The actual text is the summary that ErrorsInfoStringFromDictionary
                        // builds from the region's result.
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, CommandUtils.ErrorsInfoStringFromDictionary(m_Script.CurrentDocument.PeekValue(ToLocation(m_Arg2, false))));
                        break;
                    }
                case "labels": {
                        ArgCheck(4);
                        // The actual text comes from ToLabelsMappingString, the form that the
                        // labels= predicate is written to compare.
                        DoAssertPredicate(bBreak, subject, m_Arg2, m_Arg3, m_Arg4, m_Script.ToLabelsMappingString(m_Script.CurrentDocument.PeekValue(ToLocation(m_Arg2, false))));
                        break;
                    }
                default: {
                        // A missing subject arrives here as the lower-cased sentinel text.
                        SyntaxError("Invalid assertion '{0}'.", subject);
                        break;
                    }
            }

        }

        /// <summary>
        /// Adds explanatory hints to a failed value or errmsg assertion, but only when the region
        /// showed no error or the value was empty (&lt;null/&gt; or &lt;uninitialized/&gt;). Each
        /// hint tests one possible cause: a definition or fragment region, a result that is not
        /// ready, stopped or busy workers, an error at the location, or a message recorded there
        /// earlier.
        /// </summary>
        void ConsiderHinting(AssertionType type, AssertionFailure e, int location, IDictionary resultSoFar, string errmsg, string actual_value) {
            if (errmsg == CommandUtils.NoError || actual_value == "<null/>" || actual_value == "<uninitialized/>") {

                try {
                    string last_exception = OtherErrorMessageAt(location);
                    RegionClassification kind = m_Script.CurrentDocument.ClassifyRegionRequestAt(location);

                    if (kind == RegionClassification.Definition) {
                        e.AddHint("The specified region is not evaluable.");
                        if (!m_Script.AutoEvalMode) {
                            e.AddHint("You are in 'mode auto-eval False' and need to use (eval ...) explicitly.");
                        }
                    }
                    if (kind == RegionClassification.Fragment) {
                        e.AddHint("This specified region is just a fragment.");
                    }

                    if (!m_Script.CurrentDocument.IsReady(location)) {
                        e.AddHint("The location being tested doesn't have a result ready.  Maybe a missing or timed-out 'wait'?");
                        if (!m_Script.CurrentDocument.UsingWorkers) {
                            e.AddHint("Workers are stopped and won't produce values until you do 'start'.");
                        }
                        if (m_Script.CurrentDocument.IsBusy()) {
                            e.AddHint("Workers for the current document are still busy.");
                        }
                        if (!m_Script.CurrentDocument.IsUpToDate()) {
                            e.AddHint("The current document is not up-to-date.");
                        }
                    }

                    if ((type == AssertionType.Value)) {
                        // Only explicit assertions get this hint; for an implied errmsg check, the
                        // failure message already shows the error.
                        if (e.Explicit && errmsg != CommandUtils.NoError) {
                            e.AddHint("An error was reported at this location: {0}", FileUtils.ContractUnicode(errmsg));
                        }
                    }
                    else if (type == AssertionType.ErrorMessage) {
                        // For errmsg assertions, the hint shows a shortened form of the value
                        // found at the location.
                        if (e.Explicit && errmsg == CommandUtils.NoError && resultSoFar != null) {
                            e.AddHint("There was a value at this location: {0}", FileUtils.ContractUnicode(SummarizeValue(actual_value)));
                        }
                    }

                    // last_exception comes from GetOtherErrorMessageAt, where a timed-out wait,
                    // for example, stores its message. It is shown only when the result has no
                    // value.
                    if (CommandUtils.HasNoValue(resultSoFar) && last_exception != null) {
                        e.AddHint("A recent problem that may be relevant: {0}", FileUtils.ContractUnicode(last_exception));
                    }

                } catch (Exception) {
                    // If determining this hint raised an exception, that's nice to know, but too low priority
                    // to report for purpose of the current operation.
                }
            }
        }

        /// <summary>
        /// Shortens an XML value for a hint. Self-closing values and unrecognised text stay whole,
        /// a matrix keeps only its opening tag, and an apply keeps its opening tag plus the next
        /// element when that element is self-closing. For example,
        /// "&lt;ml:apply&gt;&lt;ml:plus/&gt;...&lt;/ml:apply&gt;" becomes
        /// "&lt;ml:apply&gt;&lt;ml:plus/&gt;...&lt;/apply&gt;".
        /// </summary>
        String SummarizeValue(string xml) {
            if (xml == null) {
                return "null";
            }
            else if (xml.EndsWith("/>")) {
                return xml;
            }
            else if (xml.EndsWith("</ml:matrix>")) {
                return string.Format("{0}...</ml:matrix>", xml.Substring(0, xml.IndexOf('>') + 1));
            }
            else if (xml.EndsWith("</ml:apply>")) {
                int start_element_end = xml.IndexOf('>');
                int empty_apply_end = xml.IndexOf('>', start_element_end + 1);
                return string.Format("{0}...</apply>", (xml[empty_apply_end - 1] == '/') ? xml.Substring(0, empty_apply_end + 1) : xml.Substring(0, start_element_end + 1));
            }
            else {
                return xml;
            }
        }

        private string OtherErrorMessageAt(int location) {
            return m_Script.CurrentDocument.GetOtherErrorMessageAt(location);
        }

        [HandlerFor("calibrate", @"
  calibrate <position>
    Use the region at the indicated position as a speed baseline.")]
        [UsesInterface("calibrate", "")]
        public void OnCalibrate() {
            // The position goes through ParseLocation with end not allowed. The region's "%time"
            // entry becomes the script's SpeedCalibration, which "assert calibrated-time" uses.
            ArgCheck(1);
            string where = m_Nargs == 0 ? "here" : m_Arg1;
            int location;
            if (ParseLocation(where, false, out location, true)) {
                IDictionary n = m_Script.CurrentDocument.PeekValue(location);
                if (n == null) {
                    Fail("No result information available.");
                }
                object executionTime = n["%time"];
                if (executionTime == null) {
                    Fail("No execution time available.");
                }
                ShowInfo("Calibration = {0}", executionTime);
                // The cast unboxes, so "%time" must hold a boxed double; any other numeric type
                // throws InvalidCastException.
                m_Script.SpeedCalibration = (double) executionTime;
            } else {
                SyntaxError("Invalid location.");
            }
        }

        [UsesInterface("create", "")]
        [HandlerFor("create", @"
  create <name>
    Create a document named name.")]
        public void OnCreate() {
            MinArgCheck(1);
            // The whole argument text becomes the name, so names may contain spaces. A false
            // result from CreateDocument is reported as a failure.
            string name = CommandArgsFrom(1);
            if (!m_Script.Supervisor.CreateDocument(name)) {
                Fail("Unable to create virtual document named '{0}'.", name);
            }

        }

        [HandlerFor("del*ete", @"
  delete {here|this|.}
    Delete the node here (at cursor) or all nodes.
  delete all
    Delete all nodes.")]
        [UsesInterface("delete", "remove")]
        public void OnDelete() {
            ArgCheck(0, 1);
            // No argument means the region at the cursor, and "all" removes every request.
            string where = m_Nargs == 0 ? "here" : m_Arg1;
            if (StringEqual(where, "here") || StringEqual(where, "this") || StringEqual(where, ".")) {
                m_Script.CurrentDocument.DeleteRequest();
            } else if (StringEqual(where, "all")) {
                m_Script.CurrentDocument.DeleteAllRequests();
            } else {
                SyntaxError("The only valid delete options are 'here' and 'all'.");
            }
        }

        [HandlerFor("dbg", @"
  dbg
    Debug")]
        [UsesInterface("dbg", "")]
        public void OnDbg() {
        }

        [HandlerFor("culture", @"
  culture
    Show the current culture.
  culture <spec>
    Set the current culture to the culture specified by <spec>.")]
        public void OnCulture() {
            // With no argument, both cultures are shown. Otherwise CurrentCulture and
            // CurrentUICulture of the current thread are both set, which changes how the numeric
            // predicates and mode setters parse numbers afterwards. An unknown culture name is
            // reported through Fail.
            ArgCheck(0, 1);
            string culturename = m_Arg1;
            if (m_Nargs == 0) {
                ShowInfo("Current culture is: {0}", System.Threading.Thread.CurrentThread.CurrentCulture);
                ShowInfo("Current UI culture is: {0}", System.Threading.Thread.CurrentThread.CurrentUICulture);
            } else {
                try {
                    CultureInfo cult = new CultureInfo(culturename);
                    System.Threading.Thread.CurrentThread.CurrentCulture = cult;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = cult;
                } catch (Exception e) {
                    Fail("{0}", e.Message);
                }
            }
        }

        [UsesInterface("discard", "")]
        [HandlerFor("discard", @"
  discard
    Discard the current virtual document.
  discard <name>
    Discard the existing virtual document named <name>.")]
        public void OnDiscard() {
            // With no argument, the current document is discarded by its own name.
            string name = m_Nargs == 0 ? m_Script.CurrentDocument.Name : CommandArgsFrom(1);
            if (!m_Script.Supervisor.DiscardDocument(name)) {
                Fail("Unable to discard virtual document named '{0}'.", name);
            }
        }

        [HandlerFor("injure", @"
  injure unless <tags> because <reason>
    Make the script optional notwithstanding its criticality because it 
    is known to be injured. This is done unless one or more of the 
    indicated tags was specified to mcengtest. The <tags> should be 
    separated by commas with no embedded spaces.  The <reason> should
    be a phrase suitable to follow 'because' in a sentence, and should 
    explain why the test is injured.")]
        public void OnInjured() {
            // injure and disable share DisableScript. They differ only in the global action taken
            // for the script and in the kind word derived from the command name.
            DisableScript(CommandKernel.OptionalScriptAction);
        }

        [HandlerFor("disable", @"
  disable unless <qualities> because <reason>
    Disable this script unless one or more of the indicated tags was
    specified to mcengtest. The <tags> should be separated by commas 
    with no embedded spaces.  The <reason> should be a phrase suitable
    to follow 'because' in a sentence, and should explain why the 
    test is normally disabled.")]
        public void OnDisable() {
            DisableScript(CommandKernel.DisabledScriptAction);
        }

        /// <summary>
        /// Accepts "&lt;cmd&gt; unless &lt;tags&gt; because &lt;reason&gt;" or "&lt;cmd&gt; because
        /// &lt;reason&gt;". If any listed tag, or the tag ALL, was enabled, each enabled tag is
        /// announced and the script runs normally. Otherwise the reason, tags and kind are recorded
        /// and the status becomes Disabled, and a terminate action ends the script with
        /// DisabledException unless the session is interactive.
        /// </summary>
        public void DisableScript(IgnorableActionName action) {
            // m_Command holds the canonical name, so kind becomes "disabled" or "injured" whatever
            // abbreviation was typed.
            string kind = m_Command + "d";
            string format = string.Format(@"Syntax is: {0} [ unless <qualities> ] because <reason>", m_Command);
            string tags = "";
            string because_keyword = "MISSING";
            string reason = "UNKNOWN";
            if (m_Arg1 == "unless") {
                tags = m_Arg2;
                because_keyword = m_Arg3;
                reason = CommandArgsFrom(4);
            } else if (m_Arg1 == "because") {
                because_keyword = m_Arg1;
                reason = CommandArgsFrom(2);
            } else {
                SyntaxError(format);
            }
            if (because_keyword != "because") {
                SyntaxError(format);
            }
            List<string> taglist = CommandUtils.ParseTags(tags);
            {
                bool enabled = false;
                // The delegate always returns false, so Exists visits every tag. Each tag is
                // checked against the forbidden "all", and every enabled tag is announced, not
                // just the first.
                taglist.Exists(delegate(string tag) {
                    if (StringEqual(tag, "all")) {
                        SyntaxError("The special tag '{0}' may not be used with '{1} unless'.", tag, m_Command);
                    }
                    if (CommandKernel.EnabledTags.Contains(tag)) {
                        m_Script.Supervisor.Announce("Script will NOT be treated as {0} because tag {1} was enabled.", kind, tag);
                        enabled = true;
                    }
                    return false;
                });
                if (CommandKernel.EnabledTags.Contains("ALL")) {
                    m_Script.Supervisor.Announce("Script will NOT be treated as {0} because ALL tags were enabled.", kind);
                    enabled = true;
                }
                if (enabled) { return; }
            }

            // A final period is appended when missing, so "because it is flaky" is stored as "it
            // is flaky.".
            if (!reason.EndsWith(".")) {
                reason += ".";
            }
            m_Script.DisabledReason = reason;
            m_Script.DisabledTags = taglist;
            m_Script.DisabledKind = kind;
            m_Script.DocumentStatus = DocumentStatusName.DisabledStatus;
            // A continue action only records the disabled state and lets the script go on.
            switch (action) {
                case IgnorableActionName.TerminateTestIgnorableActionName: {
                        if (m_Script.Interactive) {
                            ShowInfo("If this were not an interactive session, this script would have terminated.");
                        } else {
                            throw new DisabledException(reason);
                        }
                        break;
                    }
                case IgnorableActionName.ContinueTestIgnorableActionName: {
                        break;
                    }
            }
        }

        [UsesInterface("document", "")]
        [HandlerFor("doc*ument", @"
  document <quality> = <value>
    Declare that the indicated quality for the document has the indicated value.")]
        public void OnDocument() {
            // title is echoed as a heading, and any other quality is shown as labeled text with
            // its name capitalised. status is also parsed into DocumentStatusName and may be set
            // only once. When an XML record exists, every quality is also written to it as a
            // property element with name and value attributes.
            string type = VirtualEditor.s_xmlTitle;
            string quality = m_Arg1;
            // The value spans the third argument onward, so "document title = My test" keeps its
            // spaces.
            string value = CommandArgsFrom(3);

            string format = @"Syntax is: document <quality> = <value>";
            if (m_Nargs < 2) {
                SyntaxError(format);
            }
            if (!m_Arg2.Equals("=")) {
                SyntaxError(format);
            }

            string subject = quality.ToLowerInvariant();
            if (subject.Equals("title")) {
                m_Script.Supervisor.ShowHeading(1, value);
            } else {
                if (subject.Equals("status")) {
                    DocumentStatusName status = DocumentStatusName.ExpectingStatus;
                    try {
                        // The value is lower-cased before Enum.Parse, which is called without
                        // ignoreCase and so matches case-sensitively. Only a DocumentStatusName
                        // member spelled in lower case, or a number, can therefore be chosen.
                        status = (DocumentStatusName) System.Enum.Parse(typeof(DocumentStatusName), value.ToLowerInvariant());
                    } catch (Exception e) {
                        SyntaxError("Invalid document status. {0}", e.Message);
                    }
                    if (status == DocumentStatusName.DisabledStatus) {
                        SyntaxError("A document status may not be explicitly set to Disabled. Use the disable-unless command.");
                    }
                    // A status may be repeated but not changed once it has left ExpectingStatus.
                    // Disabled can only come from disable or injure.
                    if (m_Script.DocumentStatus != DocumentStatusName.ExpectingStatus && m_Script.DocumentStatus != status) {
                        SyntaxError("Attempted to redefine document status (from {0} to {1}).", m_Script.DocumentStatus, status);
                    }
                    m_Script.DocumentStatus = status;
                    // For an optional script under a terminate action, declaring a status ends the
                    // script here with NotRequiredException.
                    if (m_Script.Optional && (CommandKernel.OptionalScriptAction == IgnorableActionName.TerminateTestIgnorableActionName)) {
                        throw new NotRequiredException();
                    }
                }
                // For title, type stays s_xmlTitle; other qualities use the capitalised quality as
                // the property name.
                type = Misc.StringUtils.Capitalize(quality);
                m_Script.Supervisor.ShowLabeledText(type, value);
            }
            if (m_Script.Supervisor.m_XmlDocument != null) {
                XPathNavigator xp = m_Script.Supervisor.m_XmlDocument.CreateNavigator();
                xp.MoveToRoot();
                // A missing properties element is created as the first child of the test element,
                // and the navigator moves onto it.
                if (!xp.MoveToFollowing(VirtualEditor.s_xmlProperties, "")) {
                    xp.MoveToFollowing(VirtualEditor.s_xmlTest, "");
                    xp.PrependChildElement("", VirtualEditor.s_xmlProperties, "", "");
                    xp.MoveToFirstChild();
                }
                // The new property is appended last. MoveToChild lands on the first property, and
                // the empty loop then advances to the last one in document order, the element just
                // appended, before the attributes are added.
                xp.AppendChildElement("", VirtualEditor.s_xmlProperty, "", "");
                xp.MoveToChild(VirtualEditor.s_xmlProperty, "");
                while (xp.MoveToFollowing(VirtualEditor.s_xmlProperty, "")) {
                }
                xp.CreateAttribute("", VirtualEditor.s_xmlName, "", type);
                xp.CreateAttribute("", VirtualEditor.s_xmlValue, "", value);
            }
        }

        [HandlerFor("ext*ernal", @"
  external delete <file>
    Delete the file <file>.
  external copy <source> <target>
    Copy the contents of file <source> to file <target>.")]
        public void OnExternal() {
            ArgCheck(2, 3);
            string action = m_Arg1;
            string thefile = ExternalPath(m_Arg2);
            switch (action) {
                case "delete": {
                        ArgCheck(2);
                        // Deleting a file that is absent only reports it, and a failed delete or
                        // copy is shown as information rather than failing the script.
                        if (!File.Exists(thefile)) {
                            ShowInfo("File does not exist: {0}", thefile);
                            break;
                        }
                        try {
                            File.Delete(thefile);
                            ShowInfo("Deleted \"{0}\".", thefile);
                        } catch (Exception e) {
                            ShowInfo("Failed to delete \"{0}\": {1}", thefile, e.Message);
                        }
                        break;
                    }
                case "copy": {
                        ArgCheck(3);
                        string target = ExternalPath(m_Arg3);
                        // A missing source or an existing target is a syntax error, so copy never
                        // overwrites a file.
                        if (!File.Exists(thefile)) {
                            SyntaxError("File does not exist: {0}", thefile);
                        }
                        if (File.Exists(target)) {
                            SyntaxError("File already exists: {0}", target);
                        }
                        try {
                            File.Copy(thefile, target);
                            ShowInfo("Copied \"{0}\" to \"{1}\".", thefile, target);
                        } catch (Exception e) {
                            ShowInfo("Failed to copy \"{0}\" to \"{1}\": {2}", thefile, target, e.Message);
                        }
                        break;
                    }
                default: {
                        SyntaxError("Unknown external command '{0}'.", action);
                        break;
                    }
            }
        }

        /// <summary>
        /// Rejects names containing ':', '/' or '\\', so every external file lives in the script's
        /// own directory or, when the script has no file name, in the process's current directory.
        /// save changes the script's file name and so moves this directory too.
        /// </summary>
        private string ExternalPath(string name) {
            if (name.IndexOfAny(s_DirChars) >= 0) {
                SyntaxError("Filename may not contain a directory part.");
            }

            string script_filename = m_Script.FileName;
            string dir = (script_filename != null) ? Path.GetDirectoryName(script_filename) : Directory.GetCurrentDirectory();
            return Path.Combine(dir, name);
        }

        [HandlerFor("go", @"
  go <n>
    Go to cursor position <n> (at the current level).
  go first|last|end
    Go to the indicated position (at the current level).
  go back [<count>]
    Go backward <count> regions (at the current level).
    If <count> is omitted, it defaults to 1.
  go next [<count>]
    Go forward <count> regions (at the current level).
    If <count> is omitted, it defaults to 1.
  go up [<count>]
    Go up <count> levels (of parents of this aggregate).
    If <count> is omitted, it defaults to 1.
  go child [<n>]
    Go to child <n> (in the aggregate at the cursor).
    If <n> is omitted, it defaults to 0.")]
        [UsesInterface("go", "Parent,Children")]
        public void OnGo() {
            // Forms are checked in order. "@name" and "alias <name>" jump to a user alias, back,
            // next, up and child move by a count, and anything else is a position where "end" is
            // allowed. The count defaults to "1" and is parsed before the direction is known, so a
            // second argument must be an integer.
            ArgCheck(1, 2);
            string where = m_Arg1;
            string howmany = (m_Nargs == 2) ? m_Arg2 : "1";
            string alias;
            int count;
            // The "@name" form works only as the sole argument.
            if (m_Nargs == 1 && where.Length > 0 && where[0] == '@') {
                alias = where.Substring(1);
                if (!m_Script.CurrentDocument.GoTo(alias)) {
                    SyntaxError("Unable to go {0}.", where);
                }
                return;
            }
            if (StringEqual(where, "alias")) {
                if (!m_Script.CurrentDocument.GoTo(howmany)) {
                    SyntaxError("No such alias: {0}", howmany);
                }
                return;
            }
            count = 0;
            try {
                count = Convert.ToInt32(howmany);
            } catch (Exception) {
                SyntaxError("Not a number: {0}", howmany);
            }
            if (StringEqual(where, "back")) {
                if (!m_Script.CurrentDocument.GoBack(count)) {
                    SyntaxError("Unable to go back{0}.", (count == 1) ? "" : " " + count);
                }
            } else if (StringEqual(where, "next")) {
                if (!m_Script.CurrentDocument.GoNext(count)) {
                    SyntaxError("Unable to go next{0}.", (count == 1) ? "" : " " + count);
                }
            } else if (StringEqual(where, "up")) {
                if (!m_Script.CurrentDocument.GoUp(count)) {
                    SyntaxError("Unable to go up{0}.", (count == 1) ? "" : " " + count);
                }
            } else if (StringEqual(where, "child")) {
                // With one argument, the parameterless GoChild is called rather than GoChild(1),
                // even though the count defaults to 1.
                if (m_Nargs == 1) {
                    if (!m_Script.CurrentDocument.GoChild()) {
                        SyntaxError("Unable to go child.");
                    }
                } else {
                    if (!m_Script.CurrentDocument.GoChild(count)) {
                        SyntaxError("Unable to go child {0}.", count);
                    }
                }
            } else {
                // Position names such as first, last and end, and numbers, reach ParseLocation.
                // "next" never does, because it is taken earlier as a count move.
                if (ParseLocation(where, true, out count, true)) {
                    m_Script.CurrentDocument.GoTo(count);
                } else {
                    SyntaxError("Syntax is 'go first/last/end/<n>' or 'go back/next/up/child [<n>]'.");
                }
            }

        }

        [UsesInterface("help", "")]
        [HandlerFor("h*elp", @"
  help all
    Show help information for all commands.
  help assertions
    Show a list of possible assertions. (See also 'help assert'.)
  help commands
    Show a list of commands.
  help predicates
    Show a list of predicates for use with 'assert'.
  help <command>
    Show help information for a given <command>.")]
        public void OnHelp() {
            // Topics are tried in order: the fixed words (all, assertions, commands, durations,
            // timeouts, predicates, components), then exact documentation keys, then command
            // abbreviations from the alias table, then a singular topic word, and finally a unique
            // prefix among component names and then among predicate names.
            ArgCheck(0, 1);
            string where = m_Arg1;
            if (m_Nargs == 1) {
                where = m_Arg1.ToLowerInvariant();
            }
            if (m_Arg1 == s_Missing) {
                ShowInfo("Try 'help commands', 'help <command>', or 'help all'.");
                return;
            }
            // m_Arg1 is compared before lower-casing, so only the exact word "all" lists every
            // command's help.
            if (m_Arg1 == "all") {
                ShowInfo("Commands are:");
                foreach (string cmd in s_CommandNames) {
                    ShowInfo(DocumentationForTopic(cmd));
                }
            } else if (where == "assertions") {
                ShowInfo(s_Assertions);
            } else if (where == "commands") {
                ShowInfo("Command names are:");
                foreach (string cmd in s_CommandNames) {
                    ShowInfo("  {0}", cmd);
                }
            } else if (where == "durations") {
                ShowInfo(s_Durations);
            } else if (where == "timeouts") {
                ShowInfo(s_Timeouts);
            } else if (where == "predicates") {
                ShowInfo("Predicates are:");
                foreach (string cmd in s_AssertionTestNames) {
                    ShowInfo("  {0}", cmd);
                }
                ShowInfo("Use 'help <predicate>' for more specific info.");
                ShowInfo("See also 'help assert'.");
            } else if (where == "components") {
                ShowInfo("These pre-defined components are available for testing:");
                foreach (string cmd in s_TestComponentNames) {
                    ShowInfo("  {0}", cmd);
                }
                ShowInfo("Use 'help <component>' for more specific info.");
                ShowInfo("See also 'help register-component'.");
            } else if (s_DocumentationTable.Contains(where)) {
                ShowInfo(DocumentationForTopic(where));
            } else if (s_CommandAliases.Contains(where)) {
                string found;
                if (findAmbiguity(where, s_CommandNames, out found)) {
                    ShowInfo("You probably want to ask about {0}.", found);
                } else {
                    if ((string) s_CommandAliases[where] == s_ProcessAlias) {
                        int minChars = (int) s_CommandMinCharsTable[where];
                        if (minChars == found.Length) {
                            ShowInfo("\n  *** NOTE: There is no short name for \"{0}\". ***\n", found);
                        } else {
                            ShowInfo("\n  *** NOTE: The minimum abbreviation for \"{0}\" is \"{1}\". ***\n", found, found.Substring(0, minChars));
                        }
                    }
                    ShowInfo(DocumentationForTopic(found));
                }
            } else if (where == "assertion" || where == "command" || where == "component" || where == "duration" || where == "predicate" || where == "timeout") {
                ShowInfo("There is no such topic. You probably want 'help {0}s'.", where);
            } else {
                string found; string description;
                // The component search runs first and short-circuits the test. Only when it does
                // not find exactly one match does the predicate search run and overwrite found.
                if (findAmbiguity(where, s_TestComponentNames, out found, out description) == 1 || findAmbiguity(where, s_AssertionTestNames, out found, out description) == 1) {
                    ShowInfo("Showing documentation for: {0}", found);
                    ShowInfo(DocumentationForTopic(found));
                } else { 
                    ShowInfo("Try 'help commands' for a list of commands.");
                }
            }
        }

        [HandlerFor("id*entify", @"
  identify
    Show an identifying hash code for this version of the system.")]
        public void OnIdentify() {
            // Shows the assembly file name, release and MD5 signature that CommandUtils computes
            // from this object.
            ShowInfo(string.Format("{0}, release {1}\n MD5 signature = {2}", Engine.Command.CommandUtils.AssemblyFileName(this), Engine.Command.CommandUtils.AssemblyRelease(this), Engine.Command.CommandUtils.AssemblyMD5(this)));
        }

        [HandlerFor("init-for-worksheet", @"
  init-for-worksheet <var> <n>
    Initialize the given variable to the given numeric value.")]
        public void OnInitForWorksheet() {
            ArgCheck(2);
            string varName = m_Arg1;
            double value;
            // A value that parses as a double in the current culture is stored as a number;
            // anything else is stored as the raw string.
            if (double.TryParse(m_Arg2, out value)) {
                m_Script.CurrentDocument.SetVariable(varName, (double) value);
            } else {
                m_Script.CurrentDocument.SetVariable(varName, m_Arg2);
            }
        }

        [UsesInterface("insert", "AddAfter")]
        [HandlerFor("ins*ert", @"
  insert <request>
    Insert a new request at the current cursor position.")]
        public void OnInsert() {
            // insert uses the one-argument DoEdit overload, which takes the request from m_Arg1.
            DoEdit(EditingModeName.InsertModeName);
        }

        [HandlerFor("list", @"
  list
    List the current virtual documents.")]
        [UsesInterface("list", "")]
        public void OnList() {
            // Clears the commands queued for saving before listing, so this command leaves nothing
            // queued.
            m_Script.ClearCommandsToSave();
            ArgCheck(0);
            int index = 0;
            foreach (VirtualDocument virtdoc in m_Script.Supervisor.GetDocuments()) {
                // The current document is marked with '*', and the indexes count from 0 in the
                // order the supervisor returns.
                ShowInfo("{0} [{1}] {2}", (virtdoc == m_Script.Supervisor.CurrentDocument) ? "*" : " ", index++, virtdoc.Name);
            }
        }

        [HandlerFor("lossage", @"
  lossage [ Stack-Overflow|Exception|Bug ]
    Causes a hard error for the purpose of testing that mcengtest can catch such a thing.")]
        public void OnLossage() {
            ArgCheck(1);
            string kind = m_Arg1;
            // Each kind fails on purpose in its own way: unbounded recursion, an unhandled
            // exception, or a flag set on the script.
            if (EnoughStringEqual(kind, "stack-overflow", 5)) {
                this.stack_overflow();
            } else if (EnoughStringEqual(kind, "exception", 6)) {
                throw new Exception("Lossage");
            } else if (StringEqual(kind, "bug")) {
                Script.SimulateMcengtestBug = true;
            } else {
                SyntaxError("Syntax is:  lossage [ Stack-Overflow|Exception ]");
            }
        }

        /// <summary>
        /// Recurses without end. In .NET a stack overflow cannot be handled by a catch block, so
        /// the process terminates.
        /// </summary>
        void stack_overflow() {
#pragma warning disable 0618
            this.stack_overflow();
#pragma warning restore 0618
        }

        [HandlerFor("math*-schema", @"
  math-schema [ Classic|Prime2|<n> ]
    Selects a schema.  If the schema is omitted, then it just shows it.")]
        public void OnMathSchema() {
            ArgCheck(0, 1);
            if (m_Nargs > 0) {
                string schemaName = m_Arg1;
                // The schema namespace URI is a fixed prefix with the version number appended, and
                // Value.MathNamespaceUriVersion reports that version back.
                int version = parseMathSchemaVersion(schemaName);
                Value.MathNamespaceUri = string.Format("http://schemas.selnozo.com/math{0}", version);
            }
            ShowInfo("Using math schema {0} with apparent version {1}.", Value.MathNamespaceUri, Value.MathNamespaceUriVersion);
        }

        /// <summary>
        /// Maps Prime2 to 50 and Classic to 40. Otherwise the name must be a positive integer,
        /// which is used directly, so "45" selects version 45.
        /// </summary>
        int parseMathSchemaVersion(string schemaName) {
            if (EnoughStringEqual(schemaName, "Prime2", 6)) {
                return 50;
            } else if (EnoughStringEqual(schemaName, "Classic", 7)) {
                return 40;
            } else {
                int value;
                if (!int.TryParse(schemaName, out value) || (value < 1)) {
                    SyntaxError("Please specify Classic, Prime2, or a positive integer.");
                }
                return value;
            }
        }

        [HandlerFor("mode", @"
  mode auto-calc [ True|False ]
    Shows or sets Mathcad's AutoCalc mode.
  mode auto-eval [ True|False ]
    Shows or sets the auto-eval mode.
    Only true is supported at this time.
  mode check-unboxed [ True|False ]
    Control whether check is done for suspicious unboxed values.
  mode display [ String|SimplifiedXML|UnsimplifiedXML ]
    Shows or sets the display mode.
  mode exact-equality [ True|False ]
    Shows or sets Mathcad's exact-equality mode.
  mode fuzz [ <float> ]
    Shows or sets fuzzy precision (=~ is +/- the indicated value).
  mode input [ Mathcad|RL ]
    Shows or sets the input mode.
    Only RL is supported at this time.
  mode legacy [ <int> ]
    Enable compatibility for a given major release number.
    In practice, only the numbers 15 and 16 make sense.
    15 = Mathcad 15 (or 'Classic'), 16 = Mathcad Prime (in effect, Mathcad 16)
  mode matrix-direction [ RowMajor | ColumnMajor ]
    Select which direction elements in a matrix are shown.
    ColumnMajor, the default, is how they are stored.
    RowMajor is how many people view them visually.
    There is no semantic effect of this option.  It only controls presentation order.
  mode near [ <float> ]
    Shows or sets threshold for comparison with 'near' predicate.
  mode show-assert-predicate [ <predicate> ]
    Shows or sets the predicate 'show' will use when printing assertions.
    Presently only = (the default) and =~ are permitted.
  mode show-matrix [ Multiple|Single ]
    Shows or sets whether to show matrices as a single value or
    as multiple separated element values.
  mode show-scalar [ Multiple|Single ]
    Shows or sets whether to show scalars as single value or
    as multiple separated realpart, imagpart, and unitpart values.
  mode show-time [ True|False ]
    Shows or sets whether timing assertions are shown.
    By default they are not shown.
  mode synchronous-callbacks [ True|False ]
    Shows or sets SynchronousCallbacks mode.
    For testing mcengtest itself only.  Do not use in normal scripts
    since mcengtest ordinarily relies on this value to be set to True.
    Set back to True at end of any script that uses this.
  mode timeout [ Error|Ignore|Default ]
    Shows or sets the behavior of wait timeouts.
    Specifying 'Default' means to revert to prevailing default,
    (which is affected by the --timeout command line argument).
  mode unit-system [ <unit-system-name> ]
    Shows or sets the current unit system to <unit-system-name>.
  mode verbose [ True|False ]
    Shows or sets verbose mode.
  mode wait [ <msecs>|forever ]
    Shows or sets default 'wait' timeout.")]
        [UsesInterface("mode", "")]
        public void OnMode() {
            // Takes one or two arguments: the mode name and an optional value. The value is passed
            // to the setter as m_Arg2, so an absent value arrives as the sentinel and only shows
            // the current setting.
            ArgCheck(1, 2);
            string modeName = m_Arg1;
            if (StringEqual(modeName, "auto-calc")) {
                SetAutoCalcMode(m_Arg2);
            } else if (StringEqual(modeName, "auto-eval")) {
                SetAutoEvalMode(m_Arg2);
            } else if (StringEqual(modeName, "check-unboxed")) {
                SetCheckUnboxed(m_Arg2);
            } else if (StringEqual(modeName, "display")) {
                SetDisplayMode(m_Arg2);
            } else if (StringEqual(modeName, "exact-equality")) {
                SetExactEqualityMode(m_Arg2);
            } else if (StringEqual(modeName, "fuzz")) {
                SetFuzzMode(m_Arg2);
            } else if (StringEqual(modeName, "input")) {
                SetInputMode(m_Arg2);
            } else if (StringEqual(modeName, "legacy")) {
                SetLegacyMode(m_Arg2);
            } else if (StringEqual(modeName, "matrix-direction")) {
                SetMatrixDirection(m_Arg2);
            } else if (StringEqual(modeName, "near")) {
                SetNearMode(m_Arg2);
            } else if (StringEqual(modeName, "prec")) {
                SyntaxError("Please use 'mode fuzz' instead of 'mode prec'.  Thanks.");
            } else if (StringEqual(modeName, "show-assert-predicate")) {
                SetShowAssertPredicateMode(m_Arg2);
            } else if (StringEqual(modeName, "show-scalar")) {
                SetShowScalarMode(m_Arg2);
            } else if (StringEqual(modeName, "show-matrix")) {
                SetShowMatrixMode(m_Arg2);
            } else if (StringEqual(modeName, "show-time")) {
                SetShowExecutionTime(m_Arg2);
            } else if (StringEqual(modeName, "synchronous-callbacks")) {
                SetSynchronousCallbacksMode(m_Arg2);
            } else if (StringEqual(modeName, "timeout")) {
                SetTimeoutMode(m_Arg2);
            } else if (StringEqual(modeName, "unit-system")) {
                SetUnitSystemMode(m_Arg2);
            } else if (StringEqual(modeName, "verbose")) {
                SetVerboseMode(m_Arg2);
            } else if (StringEqual(modeName, "wait")) {
                SetDefaultWaitMode(m_Arg2);
            } else {
                SyntaxError(@"Valid modes are auto-calc, auto-eval, check-unboxed,
   display, exact-equality, fuzz, input, legacy, matrix-direction, near, 
   show-assert-predicate, show-matrix, show-scalar, synchronous-callbacks,
   timeout, unit-system, verbose, and wait.");
            }
        }

        [UsesInterface("move", "MoveBefore,MoveAfter")]
        [HandlerFor("move", @"
  move {this|here|.} before <region> {
    Move the region at the cursor before <position>.
  move {this|here|.} after <region>
    Move the region at the cursor after <position>.")]
        public void OnMove() {
            // Exactly three arguments: here, this or ., then before or after, then a target. The
            // cursor must be on an existing region. The target is first tried as a user alias and
            // otherwise parsed as a region position, where "end" is refused.
            const int REQUIRED_ARG_COUNT = 3;
            ArgCheck(REQUIRED_ARG_COUNT,REQUIRED_ARG_COUNT);
            if (!StringEqual(m_Arg1, "here") && !StringEqual(m_Arg1, "this") && !StringEqual(m_Arg1, ".")) {
                SyntaxError("'this' or 'here' or '.' expected after 'move'.");
            }
            bool before = true;
            if (StringEqual(m_Arg2, "before")) {
                before = true;
            } else if (StringEqual(m_Arg2, "after")) {
                before = false;
            } else {
                SyntaxError("'before' or 'after' expected after '{0}'.", m_Arg1);
            }

            int n; // holds index of either 'source' or 'location'

            int current = m_Script.CurrentDocument.Cursor;
            CheckExistingLocation(current);

            IRegion r = m_Script.Supervisor.CurrentDocument.LookupUserAlias(m_Arg3);
            if (r != null) {
                if (before) {
                    m_Script.CurrentDocument.MoveBefore(r);
                } else {
                    m_Script.CurrentDocument.MoveAfter(r);
                }
            } else {
                // it's not an alias, see if it's a region ref, else will assume
                // that its an int.
                ParseExistingRegion(m_Arg3, out n);
                int location = n;
                if (before) {
                    m_Script.CurrentDocument.MoveBefore(location);
                } else {
                    m_Script.CurrentDocument.MoveAfter(location);
                }
            }
        }

        [HandlerFor("try-multi*ple", @"
  try-multiple mode description
     Tries multiple assertions, ended by an end-try.")]
        public void OnTryMultiple() {
            // The argument indexes are 1-based: the mode is the first argument, and the
            // description spans the second argument onward.
            const int CMD_NAME = 0;
            const int CMD_MODE = CMD_NAME + 1;
            const int CMD_DESC = CMD_MODE + 1;

            // With no arguments, the group type stays AssertAnyType and the description stays
            // null.
            string mode = (m_Nargs < CMD_MODE) ? "any" : m_Arg1.ToLowerInvariant();
            string description = (m_Nargs < CMD_DESC) ? null : CommandArgsFrom(CMD_DESC);

            AssertionGroupType mode_value = AssertionGroupType.AssertAnyType;
            if (m_Nargs >= CMD_MODE) {
                try {
                    // Enum.Parse with ignoreCase true accepts any AssertionGroupType member name
                    // in any case, or a number.
                    mode_value = (AssertionGroupType) Enum.Parse(typeof (AssertionGroupType), mode, true);
                } catch (Exception e) {
                    SyntaxError(e.Message);
                }
            }
            // The fixed command list is handed to StartAssertionGroup along with the group type
            // and description.
            m_Script.StartAssertionGroup(mode_value, description, s_TryMultiple_CommandSubset);
        }

        [HandlerFor("end-try", @"
  end-try
     Completes multiple assertions begun with try-multiple.")]
        public void OnEndTry() {
            // Closes the group opened by try-multiple; the script's EndAssertionGroup decides the
            // outcome.
            m_Script.EndAssertionGroup();
        }

        [HandlerFor("opt*ion", @"
  option <option-name>
    Shows the value of the option named by <option-name>.
  option <option-name> <value>
    Sets the value of the option named by <option-name>.")]
        [UsesInterface("GetOption", "SetOption")]
        public void OnOption() {
            // Only the option names listed below are accepted. the_unit_system may be read but not
            // set, since the unit system changes through mode unit-system.
            ArgCheck(1, 2);
            string option_name = m_Arg1;
            switch (option_name) {
                case "the_unit_system":
                    if (m_Nargs > 1) {
                        Fail("The unit system can be set by 'mode unit-system'.\nYou can only inquire about it here.");
                    }
                    break;
                case "16_bit_tags":
                    break;
                case "auto_eval_range_loops":
                    break;
                case "cache_deps":
                    break;
                case "constants_in_symbolics":
                    break;
                case "debugging_enabled":
                    break;
                case "disable_messages":
                    break;
                case "disable_user_efis":
                    break;
                case "labels_in_symbolics":
                    break;
                case "legacy_mode":
                    break;
                case "live_regions":
                    break;
                case "local_assignment":
                    break;
                case "multiple_assignment":
                    break;
                case "restricted_mode":
                    break;
                case "strict_comparisons":
                    break;
                case "strict_singularity_checking":
                    break;
                case "strings_indexed_from_origin":
                    break;
                case "symbolic_result_maximum_size":
                    break;
                case "units_in_symbolics":
                    break;
                case "zero_over_zero_is_zero":
                    break;
                default: {
                        Fail("Undefined option: {0}", option_name);
                        break;
                    }
            }
            try {
                // The value is lower-cased and then tried as boolean true or false, then as an
                // integer, then as a double in the current culture, and is otherwise stored as the
                // lower-cased string. For example, "3" sets integer 3, "2.5" sets double 2.5, and
                // "Abc" sets the string "abc".
                if (m_Nargs == 2) {
                    string optionvalue = m_Arg2.ToLowerInvariant();
                    if (optionvalue == "true" || optionvalue == "false") {
                        bool bln = optionvalue == "true";
                        m_Script.CurrentDocument.SetOption(option_name, bln);
                        ShowInfo("Value of option {0} set to boolean {1}", option_name, bln);
                    } else {
                        int i4;
                        if (int.TryParse(optionvalue, out i4)) {
                            m_Script.CurrentDocument.SetOption(option_name, i4);
                            ShowInfo("Value of option {0} set to integer {1}", option_name, i4);
                        } else {
                            double dbl;
                            if (double.TryParse(optionvalue, out dbl)) {
                                m_Script.CurrentDocument.SetOption(option_name, dbl);
                                ShowInfo("Value of option {0} set to double {1}", option_name, dbl);
                            } else {
                                m_Script.CurrentDocument.SetOption(option_name, optionvalue);
                                ShowInfo("Value of option {0} set to string {1}", option_name, optionvalue);
                            }
                        }
                    }
                } else {
                    // A UnitSystem value is shown by its type and Name, and null means the
                    // document could not supply the option.
                    object value = m_Script.CurrentDocument.GetOption(option_name);
                    if (value == null) {
                        ShowInfo("Cannot get value of option {0}.", option_name);
                    } else if (value is Mcd.UnitSystem) {
                        Mcd.UnitSystem us = (Mcd.UnitSystem) value;
                        ShowInfo("Value of option {0} is {1} {2}", option_name, us.GetType().ToString(), us.Name);
                    }
                    else {
                        ShowInfo("Value of option {0} is {1}", option_name, value.ToString());
                    }
                }
            } catch (Exception e) {
                // Any exception from getting or setting the option is shown as information rather
                // than failing the script.
                ShowInfo("Request Failed:\n{0}", e);
            }
        }

        [HandlerFor("peek", @"
  peek
    Same as 'peek here'.
  peek all|near|prev|here|next|<n>
    Peek at specified values without waiting or queueing.")]
        public void OnPeek() {
            // peek uses the same view logic as show, but with waiting turned off.
            DoView(false);
        }

        [HandlerFor("protect", @"
  protect <region>
    Protects a region from recomputation.")]
        public void OnProtect() {
            // Exactly one position is required, and "end" is refused because it names no region.
            ArgCheck(1);
            string where = m_Arg1;
            int location;
            ParseExistingRegion(where, out location);
            m_Script.CurrentDocument.ProtectRegionValue(location);
        }

        [HandlerFor("reg*ister-component", @"
  register-component <component> <n>
    Registers a <component> for use in testing. See 'help components'.")]
        public void OnRegister() {
            // The arguments are a component name and an integer id. The id parses with the
            // invariant culture, and the name may be any prefix that matches exactly one test
            // component name, ignoring case.
            ArgCheck(2);
            string component_name = m_Arg1;
            string component_ref = m_Arg2;
            int component_id = 0;
            try {
                component_id = int.Parse(component_ref, CultureInfo.InvariantCulture);
            } catch (Exception) {
                SyntaxError("Bad component_id.  Expected an integer.");
            }
            string found; string description;
            int count = findAmbiguity(component_name, s_TestComponentNames, out found, out description);
            if (count != 1) {
                SyntaxError("The name {0} could mean {1}.", component_name, description);
            }

            // A fresh instance is created on every registration and is registered under the given
            // id in the current document.
            IMathcadComponent ic = CreateComponent((Type) s_TestComponentTypeTable[found]);
            ShowInfo("Registered <{0}> with index {1}.", ic.GetType().ToString(), component_id);
            m_Script.Supervisor.CurrentDocument.RegisterComponent(ic, component_id);
        }

        [HandlerFor("reset", @"
  reset 
    Reset the current document, clearing it out.")]
        [UsesInterface("reset", "")]
        public void OnReset() {
            ArgCheck(0);
            m_Script.Reset();
            ShowInfo("Reset complete.");
        }

        [UsesInterface("restart", "StopWorkers,StartWorkers")]
        [HandlerFor("restart", @"
  restart 
    Stop worker thread (clearing it) and then start it anew.")]
        public void OnRestart() {
            ArgCheck(0);
            m_Script.CurrentDocument.RestartWorkers();
        }

        [UsesInterface("save", "")]
        [HandlerFor("save", @"
  save <filename>
    Save session to the given filename.")]
        public void OnSave() {
            ArgCheck(1);
            string filename = m_Arg1;
            // FileName is set before saving, so even a failed save changes the directory that
            // ExternalPath uses afterwards.
            m_Script.FileName = filename;
            if (m_Script.Save(filename)) {
                ShowInfo("Saved to: {0}", filename);
            } else {
                Fail("Save failed.");
            }
        }

        [HandlerFor("sec*tion", @"
  section <name>
    Starts a new section of tests.")]
        [UsesInterface("section", "")]
        public void OnSection() {
            // The whole argument text becomes the section name. When an XML record exists, a
            // section element with that title is appended to the test element.
            MinArgCheck(1);
            string sectionname = CommandArgsFrom(1);
            {
                // set sequence part of name
                m_Script.SectionName = sectionname;
            }
            {
                // set xml version
                if (m_Script.Supervisor.m_XmlDocument != null) {
                    XPathNavigator xp = m_Script.Supervisor.m_XmlDocument.CreateNavigator();
                    xp.MoveToFollowing(VirtualEditor.s_xmlTest, "");
                    xp.AppendChildElement("", VirtualEditor.s_xmlSection, "", "");
                    // The empty loop walks to the last section in document order, the one just
                    // appended, before the title attribute is added.
                    while (xp.MoveToFollowing(VirtualEditor.s_xmlSection, "")) {
                    }
                    xp.CreateAttribute("", VirtualEditor.s_xmlTitle, "", sectionname);
                }
            }
        }

        [HandlerFor("sel*ect", @"
  select <name>
    Select the existing virtual document named <name>.")]
        [UsesInterface("select", "")]
        public void OnSelect() {
            // The name spans all arguments, and a false result from SelectDocument fails the
            // command.
            MinArgCheck(1);
            string name = CommandArgsFrom(1);
            if (!m_Script.Supervisor.SelectDocument(name)) {
                Fail("Unable to select virtual document named '{0}'.", name);
            }
        }

        [HandlerFor("setv*alue", @"
  setvalue <request>
    SetValue (i.e., set the result value) at the current cursor position
    to the value returned by request, which must not reference free variables.")]
        public void OnSetvalue() {
            ArgCheck(1);
            // setvalue takes its request from m_Arg1 through the one-argument DoEdit overload.
            DoEdit(EditingModeName.EditValueModeName);
        }

        [HandlerFor("set-comp*onent-value", @"
  set-component-value <place> = <value> in <component>
  set-component-value <place> in <component> = <value>
    For a given registered <component>, assign a <value> to <place>.
    The <place> should be a location like ""A1"".
    The <value> is treated as a NumericValue if it parses as a number,
      and otherwise as a StringValue.
    The <component> should the integer number of a component previously 
      registered with register-component.")]
        public void OnSetComponentValue() {
            // Exactly five arguments are required, in either order: "<place> = <value> in <n>" or
            // "<place> in <n> = <value>".
            ArgCheck(5);
            string place = m_Arg1;
            string separator1 = m_Arg2;
            string separator2 = m_Arg4;
            string value;
            string reference;
            if (separator1 == "=" && separator2 == "in") {
                value = m_Arg3;
                reference = m_Arg5;
            } else if (separator1 == "in" && separator2 == "=") {
                reference = m_Arg3;
                value = m_Arg5;
            } else {
                value = null;
                reference = null;
                SyntaxError("Syntax is: set-component-value <place> = <value> in <component>");
            }
            int component_id;
            IMathcadComponent c = FindRegisteredComponent(reference, out component_id);
            bool is_numeric = false;
            double number = 0;
            // A value that parses as a double in the current culture is stored as a NumericValue.
            // Anything else, such as a word, is stored as a StringValue.
            if (double.TryParse(value, out number)) {
                is_numeric = true;
            }
            try {
                // The inner finally releases the lock even when SetValue fails.
                c.LockComponent();
                try {
                    if (is_numeric) {
                        c.SetValue(place, new NumericValue(number));
                    } else {
                        c.SetValue(place, new StringValue(value));
                    }
                } catch (Exception e) {
                    Fail("Unable to SetValue for Component {0}:\n{1}", component_id, e.Message);
                } finally {
                    c.UnlockComponent();
                }
            } catch (Exception e) {
                Fail("Unable to LockComponent for Component {0}:\n{1}", component_id, e.Message);
            }
        }

        [HandlerFor("imp*orts", @"
  imports
    Shows what we're importing")]
        public void OnShowImports() {
            // Shows the current document's import request, which mode unit-system updates.
            ShowInfo(Script.CurrentDocument.ImportRequest);
        }

        [UsesInterface("show", "")]
        [HandlerFor("sh*ow", @"
  show
    Same as 'show here'.
  show all|near|prev|here|next|<n>
    Show specified values, waiting for a result.")]
        public void OnShow() {
            // Unlike peek, show waits for results, and any exception raised while viewing is
            // reported through Fail with its full text.
            try {
                DoView(true);
            } catch (Exception e) {
                Fail("Unexpected problem:\n{0}", e);
            }
        }

        [HandlerFor("sl*eep", @"
  sleep <msec>
    Sleep n seconds.")]
        [UsesInterface("sleep", "")]
        public void OnSleep() {
            // The duration uses the same parser as mode wait (see 'help durations'), and the
            // current thread blocks for that time.
            ArgCheck(1);
            string arg1 = m_Arg1;
            int msecs;
            if (!CommandUtils.TryParseMilliseconds(arg1, out msecs)) {
                SyntaxError("Expected number of milliseconds: {0}", arg1);
            }
            System.Threading.Thread.Sleep(msecs);
        }

        [UsesInterface("spawn", "AddChild")]
        [HandlerFor("sp*awn", @"
  spawn <request>
    Add a new child request to the region at the current cursor position.")]
        public void OnSpawn() {
            // spawn shares the AddChildAfter editing mode with the one-argument form of add-child.
            DoEdit(EditingModeName.AddChildAfterModeName);
        }

        [HandlerFor("start", @"
  start
    Start the worker thread.")]
        [UsesInterface("start", "StartWorkers")]
        public void OnStart() {
            ArgCheck(0);
            m_Script.CurrentDocument.StartWorkers();
        }

        [UsesInterface("stop", "StopWorkers")]
        [HandlerFor("stop", @"
  stop
    Stop the worker thread.")]
        public void OnStop() {
            ArgCheck(0);
            m_Script.CurrentDocument.StopWorkers();
        }

        [UsesInterface("test", "")]
        [HandlerFor("test", @"
  test <predicate> <actual> <expected>
    Call <predicate> on <actual> and <expected>.  See 'help predicates'.")]
        public void OnTest() {
            // The predicate name may carry a leading '!', since ExecuteTest handles negation. The
            // result is printed as True or False rather than asserted.
            ArgCheck(3);
            string test = m_Arg1;
            string actual = m_Arg2;
            string expected = m_Arg3;
            if (ExecuteTest(test, actual, expected)) {
                ShowInfo("True");
            } else {
                ShowInfo("False");
            }
        }

        [HandlerFor("touch", @"
  touch <n>
    Queue the item at the given cursor position for computation.
  touch all|near|prev|here|next
    Queue indicated items for computation.")]
        public void OnTouch() {
            // Exactly one argument: "all" queues every value, and anything else must be a valid
            // region position.
            ArgCheck(1, 1);
            string where = m_Arg1;
            if (StringEqual(where, "all")) {
                m_Script.CurrentDocument.TouchAllValues();
            } else {
                int index = -1;
                if (!ParseLocation(where, false, out index, true)) {
                    SyntaxError("Argument must be 'all' or " + s_PositionSpecifierDescription + ".");
                }
                m_Script.CurrentDocument.TouchValue(index);
            }
        }

        [HandlerFor("treat*-as-ready", @"
  treat-as-ready
    TreatAsReady (i.e., defer computing until value needed) for current region.
  treat-as-ready <region>
    TreatAsReady (i.e., defer computing until value needed) for the indicated region.")]
        public void OnTreatAsReady() {
            // With no argument, the cursor position is used as it is, without a region check.
            ArgCheck(0, 1);
            string where = m_Arg1;
            int index = -1;
            if (m_Nargs == 0) {
                index = m_Script.CurrentDocument.Cursor;
            } else {
                ParseExistingRegion(where, out index);
            }
            m_Script.CurrentDocument.TreatAsReady(index);
        }

        [HandlerFor("upd*ate", @"
  update <request>
    Update (i.e., replace) request at the current cursor position.")]
        public void OnUpdate() {
            DoEdit(EditingModeName.UpdateModeName);
        }

        [HandlerFor("value", @"
  value <variable> {before|after} <region>
    Shows the value of a given variable before or after a given position.
    NOTE: This is intended for debugging, not use in scripts.
          An assertion will be created for scripting.")]
        public void OnValue() {
            // The relation may be "at", "after" or "before", in any case. The position must name
            // an existing region, and the value is read with the matching PeekValue method and
            // shown in the current display mode.
            ArgCheck(3);
            string variable = m_Arg1;
            string prepost = m_Arg2.ToLowerInvariant();
            string where = m_Arg3;
            if (prepost != "at" && prepost != "after" && prepost != "before") {
                SyntaxError("Relation must be 'before' or 'after' or 'at': {0}", prepost);
            }
            int location;
            ParseExistingRegion(where, out location);
            ShowInfo("The value of {0} {1} {2} is:\n  {3}", variable, prepost, location, CommandUtils.ToDisplayString((prepost.Equals("at")) ? (object) m_Script.CurrentDocument.PeekValueAt(location, variable) :
                                                                                                      (prepost.Equals("after")) ? (object) m_Script.CurrentDocument.PeekValueAfter(location, variable) :
                                                                                                                                  (object) m_Script.CurrentDocument.PeekValueBefore(location, variable)
                                                                                                       , m_Script.DisplayMode));
        }

        [HandlerFor("wait", @"
  wait all|near|prev|here|next|<n> [<duration>] [<mode>]
    Wait <m> msecs for indicated items to compute.
  wait up-to-date [<duration>] [<mode>]
    Wait for the engine to enter an up-to-date state.
  A <duration> specifies a wait time. See 'help durations'.
  A <mode> specifies a timeout mode. See 'help timeouts'.")]
        public void OnWait() {
            // Accepts "wait <where> [duration] [mode]". When only two arguments are given and the
            // second is a timeout mode word, it is taken as the mode, so "wait prev announce" uses
            // the default wait time.
            ArgCheck(1, 3);
            string where = m_Arg1;
            string waittime = m_Arg2;
            string timeoutmode = m_Arg3;
            if (timeoutmode == s_Missing) {
                if (StringEqual(waittime, "debug") || StringEqual(waittime, "announce") || StringEqual(waittime, "error") || StringEqual(waittime, "ignore")) {
                    // A little token awkwardness to be sure that predicates like the following don't get confused:
                    // wait prev announce
                    // wait prev 3000
                    // wait prev 3000 announce
                    timeoutmode = waittime;
                    waittime = s_Missing;
                }
            }
            
            // Without an explicit mode, the script's current timeout mode applies.
            if (timeoutmode == s_Missing) {
                timeoutmode = m_Script.TimeoutMode.ToString();
            }

            int millisecs = -1;
            // A missing duration uses the script's DefaultWait, which mode wait sets.
            if (waittime != s_Missing) {
                try {
                    millisecs = CommandUtils.ParseMilliseconds(waittime);
                } catch (Exception e) {
                    SyntaxError(e.Message);
                }
            }
            else {
                millisecs = m_Script.DefaultWait;
            }

            // The all and up-to-date forms do not examine whether the wait finished, so the
            // timeout mode affects only single positions.
            if (StringEqual(where, "all")) {
                m_Script.CurrentDocument.WaitAllWithTimeout(false, millisecs);
            } else if (StringEqual(where, "up-to-date")) {
                m_Script.CurrentDocument.WaitUpToDateWithTimeout(millisecs);
            } else {
                int location = -1;
                if (!ParseLocation(where, false, out location, true)) {
                    SyntaxError("Argument must be 'all' or " + s_PositionSpecifierDescription + ".");
                }
                // Only a single-position wait that times out applies the timeout mode, so an
                // unknown mode word is reported only then.
                if (!(m_Script.CurrentDocument.WaitWithTimeoutAt(location, false, millisecs))) {
                    string message = "Wait timed out";
                    string mode = timeoutmode;
                    int line = m_Script.CurrentLineNumber;
                    string lineInfo = (line == 0) ? "" : string.Format(" (on line {0})", line);
                    string thing = string.Format("{0}{1}.", message, lineInfo);
                    // The message, with the script line number when it is known, is stored at the
                    // position so that a later failing assertion there can show it as a hint
                    // through ConsiderHinting.
                    m_Script.CurrentDocument.SetOtherErrorMessageAt(location, thing);
                    switch (mode.ToLower()) {
                        case "ignore": {
                                // do nothing
                                break;
                            }
                        case "announce": {
                                m_Script.Supervisor.Announce(thing);
                                break;
                            }
                        case "debug": {
                                Debugger.Break();
                                break;
                            }
                        case "error": {
                                RequestFailure.Throw(thing);
                                break;
                            }
                        default: {
                                SyntaxError("Unknown timeout mode: {0}.", timeoutmode);
                                break;
                            }
                    }
                }
            }
        }

        [HandlerFor("work*ers", @"
  workers [ <n> ]
    If an argument is given, sets the number of worker threads.
    Otherwise, responds with the number of worker threads.")]
        public void OnWorkers() {
            // An integer sets the current document's worker thread count. No argument (the
            // sentinel does not parse) or any non-integer only shows the count.
            ArgCheck(0, 1);
            string arg1 = m_Arg1;
            int count = -1;
            if (int.TryParse(arg1, out count)) {
                m_Script.CurrentDocument.WorkerThreads = count;
            } else {
                count = m_Script.CurrentDocument.WorkerThreads;
            }
            ShowInfo("Using {0} worker thread{1}.", count, count == 1 ? "" : "s");
        }

    }
}
