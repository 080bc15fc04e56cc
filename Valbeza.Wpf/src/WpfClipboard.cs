using System.Windows;

namespace Valbeza
{
    /// <summary>The clipboard, as the program writes text to it.</summary>
    public class WpfClipboard
    {
        public static WpfClipboard Default { get; } = new WpfClipboard();

        public void SetText(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
