using System;

using Engine.Command;
using Engine.Misc;

namespace Engine.Test
{
    /// <summary>
    /// The base of the script commands: the command as typed and its arguments, the script it runs
    /// in, and the checks and messages every command uses.
    /// </summary>
    public class ScriptCommand
    {
        protected TestScript m_Script;
        protected string m_CommandRaw;
        protected string m_Command;
        protected string[] m_Args;
        protected LispUtils.LinePartition m_Partition;

        public TestScript Script { get { return m_Script; } }

        /// <summary>A misused command: always throws RequestFailure.</summary>
        protected static void SyntaxError(string fmt, params object[] args)
        {
            throw new RequestFailure(args.Length == 0 ? fmt : string.Format(fmt, args));
        }

        /// <summary>A command that could not do its work: always throws RequestFailure.</summary>
        protected static void Fail(string fmt, params object[] args)
        {
            throw new RequestFailure(args.Length == 0 ? fmt : string.Format(fmt, args));
        }

        protected void ArgCheck(int n)
        {
            ArgCheck(n, n);
        }

        protected void ArgCheck(int min, int max)
        {
            int n = m_Args.Length;
            if (n < min || n > max)
                SyntaxError(min == max
                    ? "Command {0} takes {1} argument{3}, but {4} given."
                    : "Command {0} takes {1} to {2} arguments, but {4} given.",
                    m_Command, min, max, min == 1 ? "" : "s", n);
        }

        protected void MinArgCheck(int min)
        {
            ArgCheck(min, int.MaxValue);
        }

        /// <summary>Equal but for case.</summary>
        protected static bool StringEqual(string given, string name)
        {
            return string.Equals(given, name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>given abbreviates name (case ignored), with at least minChars characters.</summary>
        protected static bool EnoughStringEqual(string given, string name, int minChars)
        {
            return given.Length >= minChars && given.Length <= name.Length
                && name.StartsWith(given, StringComparison.InvariantCultureIgnoreCase);
        }

        protected static bool EnoughStringEqual(string given, string name)
        {
            return EnoughStringEqual(given, name, 1);
        }

        protected void ShowInfo(string fmt, params object[] args)
        {
            m_Script.Supervisor.ShowInfo(args.Length == 0 ? fmt : string.Format(fmt, args));
        }

        protected void AssertionFailed(bool bBreak, bool bExplicit, string fmt, params object[] args)
        {
            m_Script.AssertionFailed(bBreak, bExplicit, string.Format(fmt, args));
        }

        protected void AssertionSucceeded()
        {
            m_Script.AssertionSucceeded();
        }
    }
}
