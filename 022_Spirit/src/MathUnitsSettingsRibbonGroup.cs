/*
 * Converts between unit system values and their display names for the units settings ribbon.
 * Convert renders the value through ToString. ConvertBack parses a fixed set of names.
 */
using System;
using DevComponents.WpfRibbon;
using Valbeza.Calculation.Core;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathUnitsSettingsRibbonBar.xaml
    /// </summary>
    public partial class MathUnitsSettingsRibbonBar
    {
        public MathUnitsSettingsRibbonBar()
        {
            InitializeComponent();
        }
    }

    public class UnitSystemsToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Relies on the value's own ToString for the displayed text.
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string becomes null and falls through to the default case.
            string name = value as string;

            switch (name)
            {
                case "SI":
                    return UnitSystems.SI;
                // Both "US" and "USCS" map to UnitSystems.USCS.
                case "US":
                case "USCS":
                    return UnitSystems.USCS;
                case "CGS":
                    return UnitSystems.CGS;
                // Any other name, including a difference in case, returns null.
                default:
                    return null;
            }
        }
    }
}
