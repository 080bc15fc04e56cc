namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>Listed to the test scripts by FeLines; no part names its values yet.</summary>
    public enum ExcelComponentEquationType
    {
    }
}
