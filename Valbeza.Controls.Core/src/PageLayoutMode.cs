namespace Valbeza.Controls.Core
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum PageLayoutMode
    {
    }
}
