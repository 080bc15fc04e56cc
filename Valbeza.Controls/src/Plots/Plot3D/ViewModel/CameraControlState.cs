namespace Valbeza.Controls.Plots.Plot3D.ViewModel
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum CameraControlState
    {
    }
}
