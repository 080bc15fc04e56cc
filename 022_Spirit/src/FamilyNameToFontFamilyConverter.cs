/*
 * Converts a font family name to a WPF FontFamily and back. Convert returns UnsetValue for a null,
 * empty or non-string value, so the binding falls back to its default. ConvertBack returns the
 * family's Source string, or UnsetValue when the value is not a FontFamily. Both methods are
 * virtual so that subclasses can override them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Spirit
{
    public class FamilyNameToFontFamilyConverter : IValueConverter
    {
        #region IValueConverter Members
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string familyName = value as string;
            if (string.IsNullOrEmpty(familyName))
                return DependencyProperty.UnsetValue;

            return new FontFamily(familyName);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FontFamily fontFamily = value as FontFamily;
            return (null == fontFamily) ? DependencyProperty.UnsetValue : fontFamily.Source;
        }
        #endregion
    }
}
