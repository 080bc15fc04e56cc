/*
 * Converts between a TextDecorationCollection and a checked state for one decoration named by the
 * parameter: Baseline, OverLine, Strikethrough or Underline.
 */
using System;
using System.Globalization;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit
{
    public class TextDecorationCollectionToBooleanConverter : EnumMatchToBooleanConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
 
            string textDecoration = "";

            TextDecorationCollection textDecorationCollection = value as TextDecorationCollection;
            // Only a single-entry collection gets a name; empty, multi-entry or non-collection
            // values keep the empty name and so match none of the four names.
            if (textDecorationCollection != null && textDecorationCollection.Count == 1)
            {
                // textDecorationCollection[0] returns a single unit element TextDecoration
                // however the TextDecoration has property Location, hence we can work around it to check the element type
                // we can use this also to compare value reference to something this was not updated in UI elements
                if (object.Equals(textDecorationCollection[0].Location, TextDecorations.Baseline[0].Location))
                {
                    textDecoration = "Baseline";
                }
                else if (object.Equals(textDecorationCollection[0].Location, TextDecorations.OverLine[0].Location))
                {
                    textDecoration = "OverLine";
                }
                else if (object.Equals(textDecorationCollection[0].Location, TextDecorations.Strikethrough[0].Location))
                {
                    textDecoration = "Strikethrough";
                }
                else if (object.Equals(textDecorationCollection[0].Location, TextDecorations.Underline[0].Location))
                {
                    textDecoration = "Underline";
                }
            }

            // E.g. one entry at the Underline location with the parameter "underline" gives true,
            // because the final comparison ignores case.
            string textDecorationFromParameter = parameter.ToString();
            return textDecoration.Equals(textDecorationFromParameter, StringComparison.InvariantCultureIgnoreCase);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            // The value must be a boxed bool; other types make this cast throw.
            var boolValue = (bool)value;
            string textDecoration = parameter.ToString();

            if (boolValue)
            {
                // Unlike Convert, this switch is case-sensitive, so "underline" falls through to
                // the empty collection.
                switch (textDecoration)
                {
                    case "Baseline":
                        return TextDecorations.Baseline;
                    case "OverLine":
                        return TextDecorations.OverLine;
                    case "Strikethrough":
                        return TextDecorations.Strikethrough;
                    case "Underline":
                        return TextDecorations.Underline;
                }
            }

            // False or an unknown name returns a new empty collection, so writing it back leaves
            // no decorations at all, not just none of the named kind.
            return new TextDecorationCollection();
        }
    }
}
