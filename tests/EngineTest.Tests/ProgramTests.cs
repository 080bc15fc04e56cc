/*
 * Runs mcengtest.exe and ReformatCommand.exe as child processes and checks their exit codes and
 * combined output. Each test writes a script or worksheet into a fresh temporary folder that is
 * also the working directory, so relative file names and generated reports such as overview.html
 * land there. Run reads all of standard output, then all of standard error, and only then waits
 * for the process to exit.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

// The console programs as installed beside the tests, run under mono as a user runs them.
public class ProgramTests
{
    /// <summary>
    /// CodeBase is a URI, so LocalPath turns it into a file path before the directory is taken.
    /// </summary>
    static readonly string Dir = Path.GetDirectoryName(new System.Uri(typeof(ProgramTests).Assembly.CodeBase).LocalPath);

    static int Run(string exe, string args, string cwd, out string output)
    {
        // The exe path is quoted so that a directory with spaces stays one argument; args is
        // appended as written.
        ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, exe) + "\" " + args)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = cwd };
        using (Process p = Process.Start(si))
        {
            // output is stdout followed by stderr, not interleaved.
            output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }
    }

    static string TempDir()
    {
        string d = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    [Fact]
    public void ScriptWithAPassingAndAFailingAssertion()
    {
        string d = TempDir(), o;
        // The script defines x as 3, evaluates it, waits, then asserts that result 1, the second
        // insert, equals 3 and then 4, so one assertion passes and one fails.
        File.WriteAllText(Path.Combine(d, "a.test"),
            "start\ninsert (define x 3)\ninsert (eval x)\nwait all\nassert value 1 = <ml:real>3</ml:real>\nassert value 1 = <ml:real>4</ml:real>\n");
        // One failing assertion makes the exit code 1, and the summary reads 1 of 2 (50%).
        Assert.Equal(1, Run("mcengtest.exe", "a.test", d, out o));
        Assert.Contains("Assertions: 1 of 2 (50%) succeeded.", o);
        Assert.True(File.Exists(Path.Combine(d, "overview.html")));
        // A script with no assertions exits with 0.
        File.WriteAllText(Path.Combine(d, "b.test"), "start\ninsert (define x 3)\n");
        Assert.Equal(0, Run("mcengtest.exe", "b.test", d, out o));
    }

    [Fact]
    public void EvalOptionsAndTheMathcadInputModeRunTranslatedToRL()
    {
        string d = TempDir(), o;
        // In this input mode, insert takes the quoted expression text, and value 0 is the result
        // of the first insert, 2.5.
        File.WriteAllText(Path.Combine(d, "m.test"),
            "mode input Mathcad\nstart\ninsert \"a:=2.5\"\nwait all\nassert value 0 = <ml:real>2.5</ml:real>\n");
        // -e takes an s-expression and -mce takes input-syntax text that is translated first; f(2)
        // uses the f from the preceding -mce, so options run in order and share definitions; o is
        // passed as the message so a failure shows the tool's output.
        Assert.True(0 == Run("mcengtest.exe", "-e \"(+ 2.5 1)\" -mce \"f(x):=x+1\" -mce f(2) m.test", d, out o), o);
        Assert.Contains("(+ 2.5 1) = <ml:real>3.5</ml:real>", o);
        // f(x) := x + 1 at 2 gives 3 and is echoed in its translated form (f 2).
        Assert.Contains("(f 2) = <ml:real>3</ml:real>", o);
    }

    [Fact]
    public void UnknownCommandFailsTheScript()
    {
        string d = TempDir(), o;
        File.WriteAllText(Path.Combine(d, "c.test"), "nosuchcommand 1\n");
        Assert.True(1 == Run("mcengtest.exe", "c.test", d, out o), o);
        // An unrecognised command word fails the script with exit code 1.
        Assert.Contains("Unknown command: nosuchcommand", o);
    }

    [Fact]
    public void ScriptAbortedByExitFails()
    {
        string d = TempDir(), o;
        // exit ends the script early, and the run is reported as failed.
        File.WriteAllText(Path.Combine(d, "x.test"), "start\ninsert (define x 3)\nexit\n");
        Assert.True(1 == Run("mcengtest.exe", "x.test", d, out o), o);
        Assert.Contains("x.test: Some required tests FAILED.", o);
    }

    [Fact]
    public void ReformatPrintsAndTestsAWorksheet()
    {
        string d = TempDir(), o;
        File.WriteAllText(Path.Combine(d, "w.xmcd"),
            "<worksheet xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'><regions>" +
            "<region><math><ml:define><ml:id>x</ml:id><ml:real>3</ml:real></ml:define></math></region>" +
            "<region><math><ml:eval><ml:id>x</ml:id></ml:eval></math></region></regions></worksheet>");
        Assert.True(0 == Run("ReformatCommand.exe", "w.xmcd", d, out o), o);
        // Trim drops newlines at both ends and one is added back, so the comparison ignores how
        // many the tool writes.
        Assert.Equal("start\ninsert (define x 3)\ninsert (eval x)\nwait all\n", o.Trim('\n') + "\n");
        // --test runs the generated script, and --eval prints each evaluation with its value.
        Assert.True(0 == Run("ReformatCommand.exe", "--test w.xmcd", d, out o), o);
        Assert.Contains("File w.xmcd executed correctly.", o);
        Assert.True(0 == Run("ReformatCommand.exe", "--eval w.xmcd", d, out o), o);
        Assert.Contains("(eval x) = 3", o);
        // A missing input file gives exit code 1.
        Assert.Equal(1, Run("ReformatCommand.exe", "missing.xmcd", d, out o));
    }

    [Fact]
    public void ReformatTranslatesFunctionsAndMatrices()
    {
        string d = TempDir(), o;
        // Defines g(t) = t², a 2×2 matrix whose elements are listed column by column as 1, 3, 2,
        // 4, an untranslatable ml:foo, and g(−3) with a stored result of 9.
        File.WriteAllText(Path.Combine(d, "f.xmcd"),
            "<worksheet xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'><regions>" +
            "<region><math><ml:define><ml:function><ml:id>g</ml:id><ml:boundVars><ml:id>t</ml:id></ml:boundVars></ml:function>" +
            "<ml:apply><ml:pow/><ml:id>t</ml:id><ml:real>2</ml:real></ml:apply></ml:define></math></region>" +
            "<region><math><ml:define><ml:id>M</ml:id><ml:matrix rows='2' cols='2'><ml:real>1</ml:real><ml:real>3</ml:real>" +
            "<ml:real>2</ml:real><ml:real>4</ml:real></ml:matrix></ml:define></math></region>" +
            "<region><math><ml:eval><ml:id>M</ml:id></ml:eval></math></region>" +
            "<region><math><ml:eval><ml:foo/></ml:eval></math></region>" +
            "<region><math><ml:eval><ml:apply><ml:id>g</ml:id><ml:apply><ml:neg/><ml:real>3</ml:real></ml:apply></ml:apply>" +
            "<ml:result><ml:real>9</ml:real></ml:result></ml:eval></math></region></regions></worksheet>");
        Assert.True(0 == Run("ReformatCommand.exe", "f.xmcd", d, out o), o);
        // The elements are reordered to row order 1, 2, 3, 4 for op_matrix, and the unknown
        // element becomes an error call instead of stopping the translation.
        Assert.Contains("insert (define (g t) (^ t 2))\ninsert (define M (op_matrix 2 2 1 2 3 4))\n" +
            "insert (eval M)\ninsert (eval (error \"ml:foo is not translated\"))\ninsert (eval (g (- 3)))\n", o);
        Assert.True(0 == Run("ReformatCommand.exe", "--eval f.xmcd", d, out o), o);
        Assert.Contains("(eval (g (- 3))) = 9", o);
        // Printed rows are separated by ;, so column 1 is 1, 3 as listed in the worksheet.
        Assert.Contains("(eval M) = [1, 2; 3, 4]", o);
    }
}
