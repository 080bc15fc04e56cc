using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>An element that takes text from an input method editor: a Visual that tells where its caret is.</summary>
    public interface IImeClient
    {
        /// <summary>The caret's bounds in the element's own coordinates.</summary>
        Rect CaretBounds { get; }
    }
}
