/*
 * Edits a font size in an editable combo box and writes the value through the binding on Tag.
 * Focus loss, Enter and drop-down picks each copy the typed or selected value into Tag and call
 * UpdateTagFontSizeDataSource. That method validates the Tag binding and either pushes Tag to the
 * source or rolls it back to the last accepted value. Picks count only between DropDownOpened and
 * DropDownClosed, which is tracked by a static flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Valbeza;

namespace Spirit
{
    public class FontSizeComboBox : ComboBox
    {
        /// <summary>
        /// Caps the editable text at four characters, so "72.5" fits but "100.5" cannot be typed.
        /// </summary>
        private const int TextMaxLength = 4;

        /// <summary>
        /// Static, so opening the drop-down of any instance turns on selection handling for every
        /// instance until a drop-down closes.
        /// </summary>
        private static bool _handleSelection;

        /// <summary>
        /// The value Tag is reset to when validation rejects an edit; it is taken from Text on
        /// focus and from Tag after each successful source update.
        /// </summary>
        private object _lastValidFontSize;

        public override void EndInit()
        {
            base.EndInit();
            PreviewGotKeyboardFocus += FontSizeComboBoxPreviewGotKeyboardFocus;
            PreviewLostKeyboardFocus += FontSizePreviewLostKeyboardFocus;
            PreviewKeyDown += FontSizeComboBoxPreviewKeyDown;
            SelectionChanged += FontSizeComboBoxSelectionChanged;
            DropDownOpened += FontSizeComboBoxDropDownOpened;
            DropDownClosed += FontSizeComboBoxDropDownClosed;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_EditableTextBox") is TextBox textBox)
            {
                textBox.MaxLength = TextMaxLength;
            }
        }

        // CAL-42240 fix for lose font size changes if user navigate in math mode and select separate points in a string 
        private void FontSizeComboBoxPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var fontSizeComboBox = sender as FontSizeComboBox;

            if (fontSizeComboBox == null)
                return;

            // Snapshot the shown size on focus, so an invalid edit made while focused reverts to
            // it.
            _lastValidFontSize = Text;
        }

        // Lost focus after escape key, must keep things in sync
        private void FontSizePreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var fontSizeComboBox = sender as FontSizeComboBox;

            if (fontSizeComboBox == null)
                return;

            fontSizeComboBox.Tag = fontSizeComboBox.Text;
            UpdateTagFontSizeDataSource();
        }

        private void FontSizeComboBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var fontSizeComboBox = sender as FontSizeComboBox;

            if (fontSizeComboBox == null || e == null)
                return;

            // Enter commits the typed text, then clears keyboard focus; marking the event handled
            // keeps the combo box from processing the key further.
            if ((e.Key == Key.Enter) || (e.Key == Key.Return))
            {
                fontSizeComboBox.Tag = fontSizeComboBox.Text;
                UpdateTagFontSizeDataSource();
                Keyboard.Focus(null);
                e.Handled = true;
            }
        }

        private void FontSizeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fontSizeComboBox = sender as FontSizeComboBox;

            if (fontSizeComboBox == null || e == null)
                return;

            // Changes made while the drop-down is closed are ignored; the flag is lowered during
            // the update, so selection changes that the update itself causes are not handled
            // again.
            if (_handleSelection && e.AddedItems != null && e.AddedItems.Count > 0)
            {
                _handleSelection = false;
                fontSizeComboBox.Tag = fontSizeComboBox.SelectedValue;
                UpdateTagFontSizeDataSource();
                _handleSelection = true;
            }
        }

        private static void FontSizeComboBoxDropDownOpened(object sender, EventArgs e)
        {
            _handleSelection = true;
        }

        private static void FontSizeComboBoxDropDownClosed(object sender, EventArgs e)
        {
            _handleSelection = false;
            Keyboard.Focus(null);
        }

        public void UpdateTagFontSizeDataSource()
        {
            BindingExpression be = GetBindingExpression(TagProperty);

            if (be != null)
            {
                BindingStatus status = be.Status;

                // Only a binding that is attached and has resolved its path goes on; e.g. Active
                // passes, while Detached or PathError skips to the assertion branch.
                bool isNeedToUpdate = (status != BindingStatus.Detached && status != BindingStatus.Inactive && status != BindingStatus.Unattached
                    && status != BindingStatus.PathError);
                if (isNeedToUpdate)
                {
                    try
                    {
                        // Runs the binding's validation rules against Tag without writing; e.g.
                        // with a last valid "12" and a Tag of "abc" that a rule rejects, Tag is
                        // set back to "12".
                        if (be.ValidateWithoutUpdate())
                        {
                            be.UpdateSource();
                            _lastValidFontSize = Tag;
                        }
                        else
                        {
                            Tag = _lastValidFontSize == null ? string.Empty : _lastValidFontSize.ToString();
                            // Re-validates so the binding's error state reflects the restored
                            // value instead of the rejected one.
                            be.ValidateWithoutUpdate();
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugTools.FailAssertion("Got an exception: {0}, for status: {1}, exception message: {2}", ex.GetType().Name, status, ex.Message);
                    }

                }
                else if (IsEnabled)
                {
                    DebugTools.FailAssertion("Need an active binding! Are you sure the target even supports FontSize?");
                }
            }
        }
    }
}
