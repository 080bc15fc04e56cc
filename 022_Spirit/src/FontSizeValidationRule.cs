using System.Globalization;
using System.Windows.Controls;
using static Valbeza.DebugTools;

namespace Spirit
{
    /// <summary>
    /// Enforces a valid range of input for font sizes (if numeric).  We can get up to four places
    /// of precision here, but we only support two places in text, so we omit the check as long as
    /// the maximum font size remains above four digits.
    /// </summary>
    public class FontSizeValidationRule : ValidationRule
    {
        /// <summary>
        /// Accepts 1 to 1638 inclusive, with at most one digit after the decimal point. Subclasses
        /// override the properties below to change these limits.
        /// </summary>
        private const double MinFontSizeForText = 1;
        private const double MaxFontSizeForText = 1638;
        private const int PrecisionForText = 1;

        protected virtual double MinFontSize { get { return MinFontSizeForText; } }
        protected virtual double MaxFontSize { get { return MaxFontSizeForText; } }
        protected virtual int Precision { get { return PrecisionForText; } }

        /// <summary>
        /// Validates font size input from Ribbon Bar FontSizeComboBox.
        /// </summary>
        /// <param name="input">User input to convert to double.</param>
        /// <param name="cultureInfo"></param>
        /// <param name="fontSize">Input converted to double.</param>
        /// <returns>True if valid.</returns>
        public static bool ValidateFontSizeStringInput(string input, CultureInfo cultureInfo, out double fontSize)
        {
            // Only numeric type values will produce a non-empty double value.
            bool isNumber = false;
            // Stays 0 whenever the input is empty or does not parse.
            fontSize = 0;

            if (!string.IsNullOrEmpty(input))
            {
                // AllowDecimalPoint alone rejects signs, group separators, surrounding spaces and
                // exponents. For example, "12.5" parses, while "-3" and " 12" do not. The culture
                // supplies the decimal separator.
                isNumber = double.TryParse(input, System.Globalization.NumberStyles.AllowDecimalPoint, cultureInfo, out fontSize);
            }
            return isNumber;
        }

        /// <summary>
        /// Validate if a font size value provided by the font size combo box is valid.
        /// The value can only be numeric between Min/Max font size, and it should not
        /// have more than 'Precision' digits after the decimal point.
        /// </summary>
        /// <param name="value">Value to be validate</param>
        /// <param name="cultureInfo">The culture info to use</param>
        /// <returns>A ValidationResult correponding the vaiidty of the font size combo box value.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string input = value as string;
            double fontSize;
            if (!ValidateFontSizeStringInput(input, cultureInfo, out fontSize))
            {
                // Invalid results carry no error content.
                return new ValidationResult(false, null);
            }

            DevAssert(!string.IsNullOrEmpty(input), "input should not be empty after cast to double.");
            // Both bounds are inclusive, so exactly the minimum and the maximum pass.
            if ((fontSize < MinFontSize) || (fontSize > MaxFontSize))
            {
                return new ValidationResult(false, null);
            }

            // Counts digits after the first '.'. With Precision 1, "12.5" passes and "12.25"
            // fails.
            int decimalPointIdx = input.IndexOf('.');
            if ((decimalPointIdx >= 0) && (input.Substring(decimalPointIdx+1).Length > Precision))
            {
                return new ValidationResult(false, null);
            }

            return ValidationResult.ValidResult;
        }
    }
}
