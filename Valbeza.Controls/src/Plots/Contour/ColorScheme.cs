namespace Valbeza.Controls.Plots.Contour
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum ColorScheme
    {
    }
}
