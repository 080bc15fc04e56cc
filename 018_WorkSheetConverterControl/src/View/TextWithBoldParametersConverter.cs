/*
 * Turns a log message template containing {0} and {1}, plus two XML attribute values, into a
 * horizontal StackPanel of TextBlocks with the attribute values in bold. Convert puts the
 * placeholders in their order in the text, and CreateMessageStackPanel cuts the template around
 * them. Any failure goes to DevAssert and produces an empty panel.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace WorkSheetConverterControl.View
{
  public class TextWithBoldParametersConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Binding order: template text, attribute for {0}, attribute for {1}.
      string textWithParams = values[0] as string;
      XmlAttribute paramOne = values[1] as XmlAttribute;
      XmlAttribute paramTwo = values[2] as XmlAttribute;

      try
      {
        int indexOfParamOne = textWithParams.IndexOf("{0}");
        int indexOfParamTwo = textWithParams.IndexOf("{1}");
        // If either placeholder is missing, IndexOf returns -1 and Substring throws, so the catch
        // returns an empty panel; a null template or attribute ends there too.
        if (indexOfParamOne < indexOfParamTwo)
        {
          // 3 is the length of "{0}" and "{1}"; the swapped call keeps each attribute next to its
          // own placeholder when {1} comes first.
          return CreateMessageStackPanel(textWithParams, 3, indexOfParamOne, indexOfParamTwo, paramOne, paramTwo);
        }
        return CreateMessageStackPanel(textWithParams, 3, indexOfParamTwo, indexOfParamOne, paramTwo, paramOne);
      }
      catch (Exception)
      {
        Valbeza.DebugTools.DevAssert(false, "Error encountered in a parsing of a log file message.");
      }
      return new StackPanel();
    }

    private static StackPanel CreateMessageStackPanel(string textWithParams, int paramsStringLength, int indexOfParamOne, int indexOfParamTwo, XmlAttribute parameterOne, XmlAttribute parameterTwo)
    {
      var textBeforeParameters = textWithParams.Substring(0, indexOfParamOne);
      // For "Copied {0} to {1}" the placeholders are at 7 and 14, giving "Copied ", then " to "
      // (start 10, length 14-7-3=4), then an empty tail.
      var textAfterParametersAndBeforeSeparator = textWithParams.Substring(indexOfParamOne + paramsStringLength, indexOfParamTwo - indexOfParamOne - paramsStringLength);
      var textAfterParameters = textWithParams.Substring(indexOfParamTwo + paramsStringLength);

      var panel = new StackPanel { Orientation = Orientation.Horizontal };
      if (!String.IsNullOrEmpty(textBeforeParameters))
      {
        panel.Children.Add(new TextBlock { Text = textBeforeParameters });
      }
      // The bold values and the middle text are always added, even when empty; only the leading
      // and trailing pieces are skipped if blank.
      panel.Children.Add(new TextBlock { Text = parameterOne.Value, FontWeight = FontWeights.Bold });
      panel.Children.Add(new TextBlock { Text = textAfterParametersAndBeforeSeparator });
      panel.Children.Add(new TextBlock { Text = parameterTwo.Value, FontWeight = FontWeights.Bold });
      if (!String.IsNullOrEmpty(textAfterParameters))
      {
        panel.Children.Add(new TextBlock { Text = textAfterParameters });
      }
      return panel;
    }

    /// <summary>
    /// Only one-way bindings are supported.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
