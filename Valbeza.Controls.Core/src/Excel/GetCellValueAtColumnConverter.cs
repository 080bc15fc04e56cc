using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Core.Excel
{
    /// <summary>Binds a grid column to a row: the text of the row's cell in the column named by the parameter.</summary>
    public class GetCellValueAtColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cells = value as IDictionary<string, string>;
            string text;
            return cells != null && parameter != null && cells.TryGetValue(parameter.ToString(), out text) ? text : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
