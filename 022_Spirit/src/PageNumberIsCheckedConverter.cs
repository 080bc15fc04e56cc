/*
 * Maps an IPageNumberControl to its TemplateKey; any other value gives null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevComponents.WpfRibbon;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;

namespace Spirit
{
    public class PageNumberIsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is IPageNumberControl)
            {
                return (value as IPageNumberControl).TemplateKey;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the parameter whatever the value, so both true and false send the parameter
            // to the source.
            return parameter;
        }
    }
}
