/*
 * Turns a checked state plus a weight name parameter back into one of the predefined FontWeights;
 * the forward conversion comes from the base class.
 */
using System;
using System.Globalization;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit
{
    public class FontWeightToBooleanConverter : EnumMatchToBooleanConverter
    {
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            var boolValue = (bool)value;
            var param = parameter.ToString();

            // Only a true value looks up the name; the match is exact and case-sensitive, so
            // "bold" is not found.
            if (boolValue)
            {
                // Some names share one weight value, e.g. Normal and Regular both give weight 400,
                // so the choice between them does not change the result.
                switch (param)
                {
                    case "Black":
                        return FontWeights.Black;
                    case "Bold":
                        return FontWeights.Bold;
                    case "DemiBold":
                        return FontWeights.DemiBold;
                    case "ExtraBlack":
                        return FontWeights.ExtraBlack;
                    case "ExtraBold":
                        return FontWeights.ExtraBold;
                    case "ExtraLight":
                        return FontWeights.ExtraLight;
                    case "Heavy":
                        return FontWeights.Heavy;
                    case "Light":
                        return FontWeights.Light;
                    case "Medium":
                        return FontWeights.Medium;
                    case "Normal":
                        return FontWeights.Normal;
                    case "Regular":
                        return FontWeights.Regular;
                    case "SemiBold":
                        return FontWeights.SemiBold;
                    case "Thin":
                        return FontWeights.Thin;
                    case "UltraBlack":
                        return FontWeights.UltraBlack;
                    case "UltraBold":
                        return FontWeights.UltraBold;
                    case "UltraLight":
                        return FontWeights.UltraLight;
                }
            }
            // Unchecking or an unknown name gives Normal; e.g. false with "Bold" returns weight
            // 400.
            return FontWeights.Normal;
        }
    }
}
