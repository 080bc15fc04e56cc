namespace Valbeza.Controls.Core
{
    /// <summary>The options of saving a copy that the document does not take as its file (the crash-time copy among them).</summary>
    public class DetachedCopyOptions : IDocumentSaveOptions
    {
        public static readonly DetachedCopyOptions Empty = new DetachedCopyOptions(false);
        public static readonly DetachedCopyOptions HandlingException = new DetachedCopyOptions(true);

        public DetachedCopyOptions(bool isHandlingException)
        {
            IsHandlingException = isHandlingException;
        }

        public bool IsDetachedCopy { get { return true; } }
        public bool IsHandlingException { get; private set; }
        public bool TryGeneratingInputOutputStates { get { return false; } }
    }
}
