using System;
using System.Collections;
using System.Runtime.InteropServices;
using alnerex;
using LabeledDictionary = Engine.LabeledDictionary;
using utl_mgd;
using depman;

namespace Engine
{
    /// <summary>What the Lisp functions of the depman actions return, as depman's results.</summary>
    internal static class LispGlue
    {
        /// <summary>
        /// A dictionary is the node's value, an action is the node's next step, and any other
        /// value becomes the value's "%result".
        /// </summary>
        public static ActionResult ToResult(object value, object state)
        {
            depman.Action a = value as depman.Action;
            ActionResult r = new ActionResult(a, state);
            if (a == null) {
                IDictionary d = value as IDictionary;
                if (d == null) {
                    d = new LabeledDictionary();
                    d["%result"] = value;
                }
                r.result = d;
            }
            return r;
        }

        public static bool IsError(ActionResult r)
        {
            IDictionary d = r.GetResult() as IDictionary;
            return d != null && d.Contains("%errors");
        }

        public static object ConditionToValue(Condition e) { return StandardBuiltins.ErrorDictFromObject(e); }
        public static object ReaderErrorToValue(ReaderException e) { return StandardBuiltins.ErrorDictFromObject(e); }
    }

    /// <summary>The engine as the Lisp helpers reach it.</summary>
    internal class Interp
    {
        public static Interp s_engine = new Interp();

        /// <summary>The region id that Tags.EncodeRegionID put in the upper half of a tag.</summary>
        public uint TreeFromTag(string tag)
        {
            string t = tag.StartsWith("0x") ? tag.Substring(2) : tag;
            return Convert.ToUInt32(t, 16) >> 16;
        }
    }

    /// <summary>Cursor moves between regions.</summary>
    internal enum Direction { up, next, back, child }
}

namespace Mathcad.Automation
{
    /// <summary>A symbolic result: an expression tree; Size counts its nodes.</summary>
    public class SymbolicValue
    {
        public readonly object Expression;

        public SymbolicValue(object expression) { Expression = expression; }

        public int Size { get { return Count(Expression); } }

        public override string ToString() { return Engine.PCons._ToString(Expression); }

        static int Count(object x)
        {
            Engine.PCons c = x as Engine.PCons;
            if (c == null) return 1;
            int n = 0;
            for (; c != null; c = c.tl) n += Count(c.hd);
            return n;
        }
    }
}

/// <summary>011's native glue: window messages, and the conversions of engine errors.</summary>
internal static partial class Module1
{
    [DllImport("user32.dll", EntryPoint = "PostMessageW")]
    static extern int Win32PostMessage(IntPtr hwnd, uint msg, UIntPtr wparam, IntPtr lparam);
    [DllImport("user32.dll", EntryPoint = "PostThreadMessageW")]
    static extern int Win32PostThreadMessage(uint thread, uint msg, UIntPtr wparam, IntPtr lparam);
    [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
    static extern uint Win32GetCurrentThreadId();

    static bool Windows { get { return System.Environment.OSVersion.Platform == PlatformID.Win32NT; } }

    /// <summary>
    /// Posts a notice to a window. Where there is no window system the notice is not posted (0):
    /// the engine's node callbacks carry the same statuses to the host.
    /// </summary>
    public static int PostMessageW(int hwnd, uint msg, uint wparam, int lparam)
    {
        return Windows ? Win32PostMessage((IntPtr)hwnd, msg, (UIntPtr)wparam, (IntPtr)lparam) : 0;
    }

    public static int PostThreadMessageW(uint thread, uint msg, uint wparam, int lparam)
    {
        return Windows ? Win32PostThreadMessage(thread, msg, (UIntPtr)wparam, (IntPtr)lparam) : 0;
    }

    public static uint GetCurrentThreadId()
    {
        return Windows ? Win32GetCurrentThreadId() : (uint)System.Threading.Thread.CurrentThread.ManagedThreadId;
    }

    /// <summary>The error value of a region for an exception.</summary>
    public static object gg(Exception e) { return StandardBuiltins.ErrorDictFromObject(e); }

    /// <summary>The AppException of an engine error, null for other exceptions.</summary>
    public static Mpl.Run.AppException fn(Exception e) { return e as Mpl.Run.AppException; }
}
