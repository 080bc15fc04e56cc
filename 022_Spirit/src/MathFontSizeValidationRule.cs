using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// Enforces a valid range of input for a FontSizeComboBox in a Math context.
    /// </summary>
    public class MathFontSizeValidationRule : FontSizeValidationRule
    {
        /// <summary>
        /// Only the minimum changes here; the maximum and precision are inherited.
        /// </summary>
        protected override double MinFontSize { get { return FontConstants.MinimumFontSizeInPoints; } }
    }
}
