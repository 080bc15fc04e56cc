namespace Valbeza.Controls.Core.Dialogs
{
    /// <summary>The answer to the save-and-sync question.</summary>
    public enum SaveAndSyncDialogResult
    {
        Invalid,
        SaveAndSync,
        SaveWithoutSync,
        Cancel,
    }
}
