using System;
using System.Windows.Data;

namespace Spirit
{
    public partial class SavedDateIsCheckedConverter : IValueConverter
    {
        /// <summary>
        /// An option is checked when its parameter is the current value; ConvertBack hands the
        /// checked option's parameter back as the new value.
        /// </summary>
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && value.Equals(parameter);
        }
    }
}
