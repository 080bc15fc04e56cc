namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Outcome of reading or setting a designated input or output of a worksheet; its number is
    /// what the automation interface reports.
    /// </summary>
    public enum IOManagerErrorCode
    {
        NONE = 0,
        GENERAL_ERROR = -1,
        ITEM_NOT_EXISTS = -2,
        DocumentNotOpen = -3,
        InputOrOutputItemNotFound = -4,
        UndefinedError = -5,
    }
}
