/*
 * Turns a checked state plus a style name parameter back into a FontStyle; the conversion to bool
 * comes from the base class.
 */
using System;
using System.Globalization;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit
{
    public class FontStyleToBooleanConverter : EnumMatchToBooleanConverter
    {
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            var boolValue = (bool)value;
            var param = parameter.ToString();

            if (boolValue)
            {
                switch (param)
                {
                    case "Italic":
                        return FontStyles.Italic;
                    case "Normal":
                        return FontStyles.Normal;
                    case "Oblique":
                        return FontStyles.Oblique;
                }
            }
            // Unchecked, or a name not listed (matching is case-sensitive), yields Normal; e.g.
            // false with "Italic" gives Normal.
            return FontStyles.Normal;
        }
    }
}
