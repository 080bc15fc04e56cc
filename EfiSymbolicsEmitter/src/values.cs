using System;

namespace EfiSymbolicsEmitter
{
    /// <summary>
    /// The translators of MuPAD and Mathcad input into RL and math XML, as the console programs
    /// call them. Their grammar lives in the symbolic bridge (009), which is not in the build yet:
    /// until it is, each call reports that the translation is unavailable, and RL input (the
    /// default) is unaffected.
    /// </summary>
    public class values
    {
        static Exception Unavailable(string dialect, object text)
        {
            return new InvalidOperationException(string.Format(
                "No {0} translation in this build (needs the symbolic bridge): {1}", dialect, text));
        }

        public static object showRL(object text) { throw Unavailable("MuPAD", text); }
        public static object showXML(object text) { throw Unavailable("MuPAD", text); }
        public static object mcshowRL(object text) { throw Unavailable("Mathcad", text); }
        public static object mcshowXML(object text) { throw Unavailable("Mathcad", text); }
    }
}
