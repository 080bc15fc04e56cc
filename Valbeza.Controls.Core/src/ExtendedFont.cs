namespace Valbeza.Controls.Core
{
    /// <summary>The font of a label style, the value of the format list's entries keyed by IdLabels.</summary>
    public class ExtendedFont
    {
    }
}
