/*
 * Multi-value converter that maps the current ID label and the formats list's items to the index
 * of the item to select, where -1 selects nothing. Each item must be a KeyValuePair of IdLabels
 * and ExtendedFont, and the first item whose key equals the label gives the index.
 */
using Valbeza.Controls.Core;

namespace Spirit
{
    #region

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    #endregion Using directives

    public class IdLabelToItemIndexInFormatsListConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int index = -1;  // if Id Label not in Label List, do not select any item

            // Until both bindings resolve, the result stays -1.
            if (!values.Any(value => value == DependencyProperty.UnsetValue))
            {
                // The as-casts give null for values of another type, which the search below treats
                // as no match.
                IdLabels? currentIdLabel = values[0] as IdLabels?;
                ItemCollection formatsListItemtCollection = values[1] as ItemCollection;

                index = FindItemIndexToSelect(currentIdLabel, formatsListItemtCollection);
            }

            return index;
        }

        public object[] ConvertBack(object value, Type [] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
        #endregion

        private static int FindItemIndexToSelect(IdLabels? currentDisplayLabel,
            IList labelIDsCollection)
        {
            if (null == currentDisplayLabel ||
                null == labelIDsCollection)
            {
                return -1;
            }

            for (int index = 0; index < labelIDsCollection.Count; index++)
            {
                // Example: keys Constant, Function, Keyword with label Function give 1; an item of
                // any other type makes this cast throw.
                if (((KeyValuePair<IdLabels, ExtendedFont>)labelIDsCollection[index]).Key ==
                    currentDisplayLabel.Value)
                {
                    return index;
                }
            }

            return -1;
        }
    }
}
