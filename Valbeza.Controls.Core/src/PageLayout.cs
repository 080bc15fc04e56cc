namespace Valbeza.Controls.Core
{
    public enum PageOrientation
    {
        Portrait,
        Landscape,
    }

    public enum PageSize
    {
        Letter,
        Legal,
        Ledger,
        /// <summary>The same 11 x 17 inch page under its other name.</summary>
        Tabloid = Ledger,
        A3,
        A4,
        A5,
    }
}
