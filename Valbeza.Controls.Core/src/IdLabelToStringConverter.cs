using System;
using System.Globalization;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Gives the text of an IdLabels value, the label as the user types it.
    /// </summary>
    public class IdLabelToStringConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((IdLabels)value).ToString();
        }
    }
}
