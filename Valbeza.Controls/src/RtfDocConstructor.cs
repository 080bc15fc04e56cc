namespace Valbeza.Controls
{
    /// <summary>
    /// The worksheet's RTF output. IsRtfCopyEnabled says whether a copy puts RTF on the clipboard too;
    /// the UI test runner turns it off so that the clipboard never takes RTF with images too large for memory.
    /// </summary>
    public static class RtfDocConstructor
    {
        public static bool IsRtfCopyEnabled { get; set; } = true;
    }
}
