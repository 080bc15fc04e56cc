/*
 * Multi-value converter that turns an IdLabels value into its display text, looked up as a
 * resource starting from the ribbon bar passed as the first value. Unresolved bindings, a missing
 * ribbon bar or a non-IdLabels value give null. A label without a case gives an empty string after
 * a failed assertion.
 */
using Valbeza.Controls.Core;

namespace Spirit
{
    #region

    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    using Valbeza;   

    #endregion Using directives

    public class IdLabelsEnumToLocalizedStringConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(value => DependencyProperty.UnsetValue == value))
            {
                return null; // show null, if no id Labels
            }

            // The ribbon bar is the lookup root, so the strings can come from its own resources or
            // from any resource dictionary above it, up to the application's.
            StylesAndLabelsFormatRibbonBar ribbonBar = values[0] as StylesAndLabelsFormatRibbonBar;
            if (DebugTools.AssertNotNull(ribbonBar).Failed)
            {
                return null;
            }

            object value = values[1];
            if (DebugTools.DevAssert(null != value && value is IdLabels).Failed)
            {
                return null;
            }


            switch ((IdLabels)value)
            {
                case IdLabels.Constant:
                    // TryFindResource returns null instead of throwing when the key is missing, so
                    // an absent string shows as blank.
                    return ribbonBar.TryFindResource("IdLabelsConstantString");

                case IdLabels.Function:
                    return ribbonBar.TryFindResource("IdLabelsFunctionString");

                case IdLabels.Keyword:
                    return ribbonBar.TryFindResource("IdLabelsKeywordString");

                case IdLabels.System:
                    return ribbonBar.TryFindResource("IdLabelsSystemString");

                case IdLabels.Unit:
                    return ribbonBar.TryFindResource("IdLabelsUnitString");

                case IdLabels.Variable:
                    return ribbonBar.TryFindResource("IdLabelsVariableString");

                default:
                    DebugTools.FailAssertion();
                    return string.Empty;  // Should never happen
            }


        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotImplementedException();
        }

        #endregion
    }
}
