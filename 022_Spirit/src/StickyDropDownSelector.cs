namespace Spirit
{
    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Valbeza.Controls.Core;

    #endregion

    /// <summary>
    /// A drop-down whose button remembers the last chosen item in StickyValue and replays it on
    /// click. The header never changes to show the selection.
    /// </summary>
    internal class StickyDropDownSelector : DropDownSelector
    {
        #region Constructors

        public override void EndInit()
        {
            base.EndInit();

            // we will determine if action button is enable
            // based on Value property
            this.Role = DevComponents.WpfRibbon.eButtonRole.Normal;

            // Match current value with item
            foreach (DropDownSelectorItem childItem in this.Items)
            {
                // A null StickyValue matches no item, so the header is left unchanged.
                if (null != this.StickyValue
                    && this.StickyValue.Equals(childItem.Value))
                {
                    // This calls the base version directly, because the override below does
                    // nothing.
                    base.UpdateHeaderFromChildItem(childItem);
                    break;
                }
            }
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty StickyValueProperty =
            DependencyProperty.Register(
                "StickyValue",
                typeof(object),
                typeof(StickyDropDownSelector));

        #endregion

        #region Public Properties

        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public object StickyValue
        {
            get
            {
                return this.GetValue(StickyValueProperty);
            }
            set
            {
                this.SetValue(StickyValueProperty, value);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Because this is empty, only explicit base.UpdateHeaderFromChildItem calls change the
        /// header.
        /// </summary>
        protected override void UpdateHeaderFromChildItem(DropDownSelectorItem childItem)
        {
            // this is the magic, we don't update the ribbon button header with
            // the selected item because otherwise it will look like an combobox
            return;
        }

        protected override void SelectionChanged(object sender, RoutedEventArgs e)
        {
            DropDownSelectorItem dropDownSelectorItem = sender as DropDownSelectorItem;

            if (null != dropDownSelectorItem)
            {
                this.CheckedValue = dropDownSelectorItem.Value;

                // CurrentValue is written only when it is bound TwoWay. Otherwise it keeps its old
                // value, and the children below are synced to that old value.
                Binding valueBinding = System.Windows.Data.BindingOperations.GetBinding(this, CurrentValueProperty);

                if (null != valueBinding && BindingMode.TwoWay == valueBinding.Mode)
                {
                    this.CurrentValue = this.CheckedValue;
                }

                // Stored so that a later click on the button reselects this item.
                this.StickyValue = dropDownSelectorItem.Value;

                base.UpdateHeaderFromChildItem(dropDownSelectorItem);
                this.UpdateChildrenToValue(this.CurrentValue);
            }
        }

        /// <summary>
        /// With no Command, a click reselects the item matching StickyValue, and no match does
        /// nothing. With a Command set, this does nothing and base OnClick is not called.
        /// </summary>
        protected override void OnClick()
        {
            // only apply sticky behavior if the command is unbound
            // don't apply sticky behavior if comman is bound because action button content will not found off the child
            // and execution will be diverted to the command because by default buttons use new WPF3 Command design.
            if (null == this.Command)
            {
                foreach (UIElement child in this.Items)
                {
                    DropDownSelectorItem dropDownSelectorItem = child as DropDownSelectorItem;
                    if (null != dropDownSelectorItem
                        && DropDownSelector.MatchValueToItem(dropDownSelectorItem, this.StickyValue))
                    {
                        // Null event args are acceptable here because SelectionChanged reads only
                        // the sender.
                        this.SelectionChanged(dropDownSelectorItem, null);
                        break;
                    }
                }
                return;
            }
        }
        #endregion
    }
}
