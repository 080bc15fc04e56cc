/*
 * Part of a value converter whose ConvertBack ignores the incoming value and hands the binding
 * parameter back as the new source value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;
using Valbeza.Wpf;
using System.Globalization;

namespace Spirit
{
    public partial class SavedDateIsCheckedConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }
    }
}
