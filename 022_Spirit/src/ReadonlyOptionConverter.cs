using System;
using System.Windows;
using System.Windows.Data;
using Valbeza.Controls.Core;
using static Valbeza.DebugTools;

namespace Spirit
{
    /// <summary>
    /// A converter for the DocumentReadonlyOptions object.
    /// </summary>
    public class ReadonlyOptionConverter : IValueConverter
    {
        /// <summary>
        /// The parameter value for get DocumentReadonlyOptions.GenerateInputsOutputsStatesOnSave property.
        /// </summary>
        public const string SaveAndSync = "SaveAndSync";

        /// <summary>
        /// Created on first access through Instance and reused afterwards.
        /// </summary>
        private static ReadonlyOptionConverter _instance; 
        /// <summary>
        /// Singlleton accessor
        /// </summary>
        public static ReadonlyOptionConverter Instance
        {
            get { return _instance ?? (_instance = new ReadonlyOptionConverter()); }
        }

        /// <summary>
        /// Convert Readonly mode option into the corresponding value for binding.
        /// </summary>
        /// <param name="value">must be DocumentReadonlyOptions.</param>
        /// <param name="targetType">unused.</param>
        /// <param name="parameter">the option type - string.</param>
        /// <param name="culture">unused.</param>
        /// <returns>bool value of the option, DependencyProperty.UnsetValue for the error.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DocumentReadonlyOptions readonlyOptions;
            // The null check comes first, so a missing value returns UnsetValue before the
            // assertion is reached.
            if (null != value && (readonlyOptions = value as DocumentReadonlyOptions).AssertNotNull().Passed)
            {
                // The parameter chooses which option to read. Only SaveAndSync is handled; any
                // other string, or null, takes the default branch.
                switch (parameter as string)
                {
                    case SaveAndSync: return readonlyOptions.GenerateInputsOutputsStatesOnSave;
                    default:
                        FailAssertion("ReadonlyOptionConverter unsupported parameter {0}", parameter);
                        // UnsetValue makes the binding fall back to its FallbackValue or the
                        // property default.
                        return DependencyProperty.UnsetValue;
                }
            }
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Not supported, one-way binding. 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; binding back always throws.
            throw new System.NotSupportedException();
        }
    }
}
