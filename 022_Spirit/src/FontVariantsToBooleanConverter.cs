/*
 * Turns a checked state plus a variant name parameter back into a FontVariants value; e.g. true
 * with "Superscript" yields FontVariants.Superscript.
 */
using System;
using System.Globalization;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit
{
    public class FontVariantsToBooleanConverter : EnumMatchToBooleanConverter
    {
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            // The value must be a boxed bool; any other type makes this unboxing cast throw.
            var boolValue = (bool)value;
            var param = parameter.ToString();

            if (boolValue)
            {
                switch (param)
                {
                    case "Inferior":
                        return FontVariants.Inferior;
                    case "Normal":
                        return FontVariants.Normal;
                    case "Ordinal":
                        return FontVariants.Ordinal;
                    case "Ruby":
                        return FontVariants.Ruby;
                    case "Subscript":
                        return FontVariants.Subscript;
                    case "Superscript":
                        return FontVariants.Superscript;
                }
            }
            // Unchecked, or an unlisted or differently cased name, falls back to Normal.
            return FontVariants.Normal;
        }
    }
}
