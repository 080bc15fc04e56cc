using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Valbeza.Wpf
{
    /// <summary>True when the value's name matches the parameter (case ignored); back, the parameter's value when true.</summary>
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
            return value.ToString().Equals(parameter.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null || !(bool)value)
            {
                return Binding.DoNothing;
            }
            return targetType.IsEnum ? Enum.Parse(targetType, parameter.ToString(), true) : parameter;
        }
    }

    /// <summary>A number as text (the parameter, if any, is its format) and text back as a number.</summary>
    public class NumberToStringConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(parameter as string, culture) : value != null ? value.ToString() : null;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            try
            {
                return System.Convert.ChangeType(value, type, culture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return Binding.DoNothing;
            }
        }
    }

    /// <summary>The file name shown for a document: that of its path, else its name.</summary>
    public static class FilePathToNameConverter
    {
        public static string Convert(string filePath, string documentName)
        {
            return string.IsNullOrEmpty(filePath) ? documentName : Path.GetFileName(filePath);
        }
    }
}
