namespace Valbeza.Controls.Core.Dialogs
{
    /// <summary>The answer to the save-and-sync question.</summary>
    public enum SaveAndSyncDialogResult
    {
        Invalid,
        SaveAndSync,
        SaveWithoutSync,
        Cancel,
        /// <summary>Go on with the save once the calculation finished.</summary>
        Continue,
    }
}
