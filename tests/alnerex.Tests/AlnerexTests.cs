/*
 * Drives the Lisp interpreter through eval and load_file. xUnit makes a new test-class instance
 * per test, so each test gets a fresh interpreter and no symbols carry over between tests.
 * Failures surface as Condition exceptions whose Name is checked.
 */
using System.IO;
using alnerex;
using Engine;
using utl_mgd;
using Xunit;

namespace AlnerexTests
{
    public static class Calc
    {
        public static int Twice(int n) { return 2 * n; }
    }

    public class Counter
    {
        int m_n;
        /// <summary>
        /// Returns the running total, so adding 2 and then 3 gives 5.
        /// </summary>
        public int Add(int k) { return m_n += k; }
    }

    public class InterpreterTests
    {
        Interpreter i = Factory.NewInterpreter();

        [Fact]
        public void SetfAndArithmetic()
        {
            Assert.Equal(5, i.eval("(progn (setf x 2) (+ x 3))"));
            Assert.Equal(-3, i.eval("(- 4 7)"));
            // With one argument, minus negates; x is still 2 from the progn above, so this gives
            // -2.
            Assert.Equal(-2, i.eval("(- x)"));
        }

        [Fact]
        public void MacroWithBackquoteCommaAndSplice()
        {
            i.eval("(defmacro twice (f) `(progn ,f ,f))");
            i.eval("(setf n 0)");
            // The macro places its argument twice, so the setf runs twice and n goes from 0 to 1
            // to 2.
            Assert.Equal(2, i.eval("(twice (setf n (+ n 1)))"));
            i.eval("(defmacro sum (&rest xs) `(+ ,@xs))");
            Assert.Equal(6, i.eval("(sum 1 2 3)"));
            Assert.Equal("(a 3)", PCons._ToString(i.eval("`(a ,(+ 1 2))")));
        }

        [Fact]
        public void LambdaOptionalAndRest()
        {
            // a takes 1, b takes 2, and c collects the remaining arguments as the list (3 4).
            Assert.Equal("(3 4)", PCons._ToString(i.eval("((lambda (a &optional b &rest c) c) 1 2 3 4)")));
            Assert.Equal(2, i.eval("((lambda (a &optional b &rest c) b) 1 2)"));
            Assert.Null(i.eval("((lambda (a &optional b) b) 1)"));
            Assert.Equal(7, i.eval("(apply (lambda (a b) (+ a b)) 3 '(4))"));
            Assert.Equal("too_few_arguments", Assert.Throws<Condition>(() => i.eval("((lambda (a b) a) 1)")).Name);
            Assert.Equal("too_many_arguments", Assert.Throws<Condition>(() => i.eval("((lambda (a) a) 1 2)")).Name);
        }

        [Fact]
        public void UnwindProtectRunsCleanup()
        {
            // The signal escapes unwind-protect and ignore-errors returns null, yet the cleanup
            // form still sets done.
            Assert.Null(i.eval("(ignore-errors (unwind-protect (signal 'boom) (setf done 1)))"));
            Assert.Equal(1, i.eval("done"));
        }

        [Fact]
        public void HandlerCaseCatchesItsSignal()
        {
            // Clauses are matched against the signal's name; the matching clause binds e to the
            // condition, whose arguments hold 7.
            Condition c = (Condition)i.eval("(handler-case (signal 'oops 7) (other (e) 1) (oops (e) e))");
            Assert.Equal("oops", c.Name);
            Assert.Equal(7, c.Args[0]);
            Assert.Equal(3, i.eval("(handler-case (car 5) (error () 3))"));
            // When no clause matches, the condition propagates out of eval.
            Assert.Throws<Condition>(() => i.eval("(handler-case (signal 'oops) (other () 1))"));
        }

        [Fact]
        public void LoadFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "(in-package \"mine\")\n(setf loaded 42)\n(setf y (+ loaded 1))\n");
            i.load_file(path);
            File.Delete(path);
            // in-package inside the file scopes its symbols to mine, reached by a dotted prefix,
            // so the caller's package does not see y.
            Assert.Equal(43, i.eval("mine.y"));
            Assert.Throws<Condition>(() => i.eval("y"));
        }

        [Fact]
        public void LoadFileThatFailsRestoresTheCallersPackage()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "(in-package \"mine\")\n(setf loaded 42)\n(signal 'boom)\n");
            Assert.Throws<Condition>(() => i.load_file(path));
            File.Delete(path);
            // loaded was set inside mine before the failure, and the caller's package is back in
            // force, so unqualified loaded is unbound.
            Assert.Throws<Condition>(() => i.eval("loaded"));
        }

        [Fact]
        public void DotNetMethodsFromLisp()
        {
            i.add_dotnet_assembly(typeof(Calc).Assembly);
            Assert.Equal(42, i.eval("(AlnerexTests.Calc.Twice 21)"));
            // Calling the type name constructs an instance, and dotnet.Add calls the instance
            // method on it.
            Assert.Equal(5, i.eval("(progn (setf c (AlnerexTests.Counter)) (dotnet.Add c 2) (dotnet.Add c 3))"));
        }

        [Fact]
        public void UnboundSymbolRaises()
        {
            Condition c = Assert.Throws<Condition>(() => i.eval("zork"));
            Assert.Equal("unbound_variable", c.Name);
            Assert.Equal("not_a_function", Assert.Throws<Condition>(() => i.eval("(progn (setf q 1) (q))")).Name);
        }
    }
}
