/*
 * Editable number-of-points box that mirrors the shared SelectedTracesNumOfPoints value and sends
 * user edits back through PlotControlBase.ChangeNumOfPointsCommand. Its text is bound two-way to
 * its own Tag, and the IDataErrorInfo indexer validates that Tag against the current value and the
 * range spanned by the first and last items. An edit is committed on Return, on losing keyboard
 * focus, or on picking an item while the drop-down is open. A valid, different value runs the
 * command, and an invalid one is replaced by the current value.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Valbeza;
using Valbeza.Controls.Plots.View;

namespace Spirit
{
    public class NumberOfPointsComboBox : ComboBox, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Shares the plot control's property and default value, and adds a callback that copies
        /// every new value into Tag.
        /// </summary>
        public static readonly DependencyProperty SelectedTracesNumOfPointsProperty =
            PlotControlBase.SelectedTracesNumOfPointsProperty.AddOwner(typeof(NumberOfPointsComboBox),
                new PropertyMetadata(PlotControlBase.SelectedTracesNumOfPointsProperty.DefaultMetadata.DefaultValue,
                    HandleSelectedTracesNumOfPointsChanged));

        /// <summary>
        /// Bounds parsed from the first and last items; both stay 0 until an ItemsSource is set.
        /// </summary>
        private int _minimumValidValue;
        private int _maximumValidValue;

        public override void EndInit()
        {
            base.EndInit();
            this.PreviewKeyDown += NumberOfPointsComboBoxKeyDown;
            this.SelectionChanged += NumberOfPointsComboBoxSelectionChanged;
            this.PreviewLostKeyboardFocus += NumberOfPointsComboBoxPreviewLostFocus;
            DropDownOpened += NumberOfPointsComboBoxDropDownOpened;
            DropDownClosed += NumberOfPointsComboBoxDropDownClosed;

            // Every keystroke writes Text into Tag and queries the indexer for Tag, so invalid
            // input is flagged while typing.
            Binding binding = new Binding()
            {
                Source = this,
                Path = new PropertyPath(TagProperty),
                Mode = BindingMode.TwoWay,
                ValidatesOnDataErrors = true,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            this.SetBinding(TextProperty, binding);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var textBox = this.Template.FindName("PART_EditableTextBox", this) as TextBox;

            if(textBox != null)
            {
                // Caps typed input at four characters, e.g. 9999.
                textBox.MaxLength = 4;
            }
        }

        public int SelectedTracesNumOfPoints
        {
            get { return (int)GetValue(SelectedTracesNumOfPointsProperty); }
            set { SetValue(SelectedTracesNumOfPointsProperty, value); }
        }

        private static void HandleSelectedTracesNumOfPointsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var numberOfPointsComboBox = d as NumberOfPointsComboBox;
            if(numberOfPointsComboBox != null)
            {
                numberOfPointsComboBox.Tag = ConvertIntToStringForTag((int)e.NewValue);
            }
        }

        private static void ChangeOrRestoreNumberOfPoints(NumberOfPointsComboBox numberOfPointsComboBox, bool activate = true)
        {
            // A null error means the Tag passed validation.
            if( ((System.ComponentModel.IDataErrorInfo)numberOfPointsComboBox)[TagProperty.Name] == null)
            {
                int newValue;
                // Skipping an equal value avoids re-running the command for a number already in
                // effect.
                if (int.TryParse(numberOfPointsComboBox.Tag.ToString(), out newValue) &&
                    newValue != numberOfPointsComboBox.SelectedTracesNumOfPoints)
                {
                        // The flag is true for Return and for selection, and false when committing
                        // on focus loss.
                        PlotControlBase.ChangeNumOfPointsCommand.Execute(new Pair<int, bool>(newValue, activate), null);
                }
            }
            else
            {
                // Invalid text is discarded by showing the current value again, or empty text when
                // that value is -1.
                numberOfPointsComboBox.Tag = ConvertIntToStringForTag(numberOfPointsComboBox.SelectedTracesNumOfPoints);
            }
        }

        protected static void NumberOfPointsComboBoxKeyDown(object sender, KeyEventArgs args)
        {
            var numberOfPointsComboBox = sender as NumberOfPointsComboBox;
            if(numberOfPointsComboBox != null && args != null)
            {
                if (args.Key == Key.Return)
                {
                    ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox);
                    args.Handled = true;
                }
            }
        }

        private static void NumberOfPointsComboBoxPreviewLostFocus(object sender, RoutedEventArgs args)
        {
            var numberOfPointsComboBox = sender as NumberOfPointsComboBox;
            if (numberOfPointsComboBox != null)
            {
                    ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox, false);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance; it lets only selections made through an open
        /// drop-down commit, not selection changes made any other way.
        /// </summary>
        private static bool _handleSelection = false;
        private static void NumberOfPointsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var numberOfPointsComboBox = sender as NumberOfPointsComboBox;
            if (numberOfPointsComboBox != null && _handleSelection && args != null && args.AddedItems != null && args.AddedItems.Count > 0)
            {
                numberOfPointsComboBox.Tag = args.AddedItems[0].ToString();
                ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox);
                args.Handled = true;
            }
        }

        private static void NumberOfPointsComboBoxDropDownOpened(object sender, System.EventArgs e)
        {
            _handleSelection = true;
        }

        private static void NumberOfPointsComboBoxDropDownClosed(object sender, System.EventArgs e)
        {
            _handleSelection = false;
        }

        private static string ConvertIntToStringForTag(int intValue)
        {
            // -1 maps to an empty box; e.g. 500 becomes "500".
            if(intValue != -1)
            {
               return intValue.ToString();
            }

            return string.Empty;
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            if(ItemsSource != null)
            {
                // Items must be strings holding integers, or Cast or Parse throws; an empty list
                // makes ElementAt throw.
                var stringItemsSource = ItemsSource.Cast<string>();
                _minimumValidValue = int.Parse(stringItemsSource.ElementAt(0));
                _maximumValidValue = int.Parse(stringItemsSource.ElementAt(stringItemsSource.Count() - 1));
            }
        }

        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                if (columnName == TagProperty.Name)
                {
                    if (Tag == null)
                    {
                        return columnName;
                    }

                    int newValue;
                    if (!int.TryParse(Tag.ToString(), out newValue))
                    {
                        newValue = -1;
                    }

                    // Example with items "100" to "5000" and a current value of 800: "250" passes,
                    // "9000" fails, and "abc" becomes -1 and fails unless the current value is
                    // itself -1.
                    if(SelectedTracesNumOfPoints == newValue ||
                       (newValue >= _minimumValidValue && newValue <= _maximumValidValue))
                    {
                        {
                            return null;
                        }
                    }

                    return columnName;
                }

                return null;
            }
        }

        /// <summary>
        /// There is no object-level error; validation is reported only for Tag.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.Error
        {
            get { return null; }
        }
    }
}
