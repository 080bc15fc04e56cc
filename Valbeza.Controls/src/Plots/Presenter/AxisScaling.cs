namespace Valbeza.Controls.Plots.Presenter
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum AxisScaling
    {
    }
}
