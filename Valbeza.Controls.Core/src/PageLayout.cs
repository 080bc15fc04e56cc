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
        A3,
        A4,
        A5,
    }
}
