using System;
using System.Globalization;
using System.Text;
using Valbeza;
using Valbeza.Wpf;
using System.Windows;



namespace Spirit
{
    /// <summary>
    /// Formats font sizes for the size box, leaving it blank for a mixed selection.
    /// </summary>
    public class FontSizeToStringConverter : NumberToStringConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NaN marks a selection whose parts have different sizes.
            if (value is double && Double.IsNaN((double)value))
            {
                // Do not show any text in Font Size combobox for Mixed Selection
                return DependencyProperty.UnsetValue;
            }

            return base.Convert(value, targetType, parameter, culture);
        }
    }
}
