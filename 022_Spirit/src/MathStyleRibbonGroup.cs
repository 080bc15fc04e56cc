/*
 * Maps a bound check state back to a caret insertion type; the forward direction comes from the
 * inherited EnumMatchToBooleanConverter. The converter parameter names the enum member that a
 * control stands for.
 */
using System;
using DevComponents.WpfRibbon;
using Valbeza.EquationEditor.Tree.Navigation;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// A RibbonGroup that displays Math Style commands
    /// </summary>
    public partial class MathStyleRibbonBar
    {
        public MathStyleRibbonBar()
        {
            this.InitializeComponent();
        }
    }

    public class CaretInsertionTypeToBooleanConverter : EnumMatchToBooleanConverter
    {
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing value or parameter gives null rather than a caret type.
            if (value == null || parameter == null)
            {
                return null;
            }

            // The value must be a bool, or the cast throws.
            bool match = (bool)value;
            String encoding = parameter.ToString();

            if (match)
            {
                switch (encoding)
                {
                    case "Normal":
                        return CaretInsertionTypes.Normal;
                    case "Subscript":
                        return CaretInsertionTypes.Subscript;                    
                }
            }

            // Reached when match is false or the parameter is not recognized. For example,
            // unchecking the "Subscript" control returns Normal.
            return CaretInsertionTypes.Normal;
        }
    }
}
