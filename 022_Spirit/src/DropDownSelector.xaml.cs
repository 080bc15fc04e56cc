/*
 * Drop-down button whose DropDownSelectorItem children act as radio choices for one CurrentValue.
 * EndInit snapshots copies of the item headers, checks the item matching CurrentValue and hooks
 * each item's Click. A click records the item's Value, may write it into CurrentValue and runs
 * Command. Any CurrentValue change moves the check marks and shows the matching saved header, or a
 * blank one.
 */
namespace Spirit
{
    using System;
using System.Windows;
using System.Windows.Data;
using DevComponents.WpfRibbon;
using Valbeza.Controls;
using static Valbeza.DebugTools;
using Valbeza.Xml;
using System.Windows.Controls;
using Valbeza.Controls.Plots;

    public partial class DropDownSelector : ButtonDropDown
    {
        public DropDownSelector()
        {
            this.InitializeComponent();
            this.UpdateHeader = true;
        }

        /// <summary>
        /// Two-way by default, so a binding without an explicit Mode still updates its source;
        /// every change runs HandleCurrentValueChange.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register("CurrentValue", typeof(object), typeof(DropDownSelector),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                HandleCurrentValueChange));

        /// <summary>
        /// Holds the Value of the last clicked item; it has no change callback, so setting it alone
        /// moves no check marks.
        /// </summary>
        public static readonly DependencyProperty CheckedValueProperty =
            DependencyProperty.Register("CheckedValue", typeof(object), typeof(DropDownSelector),
            new FrameworkPropertyMetadata(null));

        public object CurrentValue
        {
            get { return GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        public object CheckedValue
        {
            get { return GetValue(CheckedValueProperty); }
            set { SetValue(CheckedValueProperty, value); }
        }

        public bool UpdateHeader { get; set; }

        #region Misalignment Handling

        /// <summary>
        /// Copies of the item headers in item order plus one extra slot for the no-selection
        /// header; stays null when the selector has no items, which turns header updates off.
        /// </summary>
        private object[] HeaderList;

        /// <summary>
        /// SaveHeaders must run before the loop, because UpdateHeaderFromChildItem does nothing
        /// while HeaderList is null. Items already checked in markup stay checked, and when several
        /// end up checked the last one's header wins.
        /// </summary>
        public override void EndInit()
        {
            this.SaveHeaders();

            foreach (UIElement uiElement in Items)
            {
                DropDownSelectorItem item = uiElement as DropDownSelectorItem;

                if (item != null)
                {
                    if ((item.Value == null && this.CurrentValue == null)
                        || (item.Value != null && item.Value.Equals(this.CurrentValue)))
                    {
                        item.IsChecked = true;
                    }

                    if (item.IsChecked)
                    {
                        this.UpdateHeaderFromChildItem(item);
                    }

                    item.Click += this.SelectionChanged;
                }
            }

            base.EndInit();
        }

        protected static void HandleCurrentValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownSelector selector = d as DropDownSelector;
            FailAssertionIf(selector == null);
            selector.UpdateChildrenToValue(e.NewValue);
        }

        /// <summary>
        /// Checks each item whose Value matches and unchecks the rest; with several matches all
        /// stay checked and the header follows the last, and with none the header takes the blank
        /// slot.
        /// </summary>
        protected void UpdateChildrenToValue(object newValue)
        {
            DropDownSelectorItem selectedItem = null;

            foreach (UIElement uiElement in Items)
            {
                DropDownSelectorItem item = uiElement as DropDownSelectorItem;

                if (item != null)
                {
                    if (MatchValueToItem(item, newValue))
                    {
                        item.IsChecked = true;
                        selectedItem = item;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }

            this.UpdateHeaderFromChildItem(selectedItem);
        }

        /// <summary>
        /// Both null is a match and exactly one null is not; otherwise the values compare as text,
        /// so the int 3 and the string "3" match.
        /// </summary>
        protected static bool MatchValueToItem(DropDownSelectorItem childItem, object value)
        {
            object itemTargetValue = childItem.Value;

            if (value == null || itemTargetValue == null)
            {
                return value == itemTargetValue;
            }
            else
            {
                return value.ToString().
                    Equals(itemTargetValue.ToString());
            }
        }

        /// <summary>
        /// The header copy is found by the item's position in Items; with no item, slot Items.Count
        /// is used, where SaveHeaders puts an empty TextBlock when every child is a
        /// DropDownSelectorItem.
        /// </summary>
        protected virtual void UpdateHeaderFromChildItem(DropDownSelectorItem childItem)
        {
            if (!this.UpdateHeader || this.HeaderList == null)
            {
                return;
            }

            if (childItem != null)
            {
                this.Header = this.HeaderList[this.Items.IndexOf(childItem)];
            }
            else
            {
                this.Header = this.HeaderList[this.Items.Count];
            }
        }

        /// <summary>
        /// CurrentValue is set only when its binding's Mode is TwoWay; that set runs
        /// HandleCurrentValueChange, which moves the check marks and header. Command then runs with
        /// CommandParameter.
        /// </summary>
        protected virtual void SelectionChanged(object sender, RoutedEventArgs e)
        {
            DropDownSelectorItem menuItem = sender as DropDownSelectorItem;

            if (menuItem != null)
            {
                this.CheckedValue = menuItem.Value;

                Binding binding = BindingOperations.GetBinding(this, CurrentValueProperty);

                if (binding != null && binding.Mode == BindingMode.TwoWay)
                {
                    this.CurrentValue = this.CheckedValue;
                }

                if (this.Command != null)
                {
                    this.Command.Execute(this.CommandParameter);
                }
            }
        }

        /// <summary>
        /// Measuring each item with unbounded space gives its header a DesiredSize before any
        /// layout pass; the widest FrameworkElement header becomes the MinWidth of every copy, so
        /// the button keeps one width whatever is selected. Headers 40 and 65 wide give all copies,
        /// the blank one too, a MinWidth of 65.
        /// </summary>
        private void SaveHeaders()
        {
            int index = 0;
            double maxHeaderWidth = 0;

            if (Items.Count == 0)
            {
                return;
            }

            this.HeaderList = new object[Items.Count + 1];

            foreach (UIElement uiElement in Items)
            {
                DropDownSelectorItem item = uiElement as DropDownSelectorItem;
                if (item != null)
                {
                    object prototypeHeader = item.Header;
                    item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (prototypeHeader is FrameworkElement)
                    {
                        double currentWidth = (prototypeHeader as FrameworkElement).DesiredSize.Width;
                        if (currentWidth > maxHeaderWidth)
                        {
                            maxHeaderWidth = currentWidth;
                        }
                    }
                    // A copy is stored because the item keeps showing its own header, and a WPF
                    // element can have only one parent.
                    this.HeaderList[index++] = this.Duplicate(item.Header);
                }
            }

            // Add an empty header to the end of the list to represent no item selected
            this.HeaderList[index++] = new TextBlock();
            foreach (object headerWrapper in this.HeaderList)
            {
                if (headerWrapper is FrameworkElement)
                {
                    (headerWrapper as FrameworkElement).MinWidth = maxHeaderWidth;
                }
            }
        }

        private object Duplicate(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            return XmlHelper.CreateXamlCopy(obj);
        }

        #endregion
    }
}
