namespace Valbeza.Controls.Plots.Plot3D.Model
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum TraceType3D
    {
    }
}
