/*
 * Applies lock images and tooltip rows to a ButtonDropDown that has no command of its own. The
 * behavior key comes from FunctionalityServiceWrapper, looked up with this behavior's
 * FunctionalityKey, which is set in XAML or by the command behavior for drop-down items. When the
 * service reports a license type change, the element is updated again only if the looked-up key
 * differs from the last one applied. While the key is Freemium, opening the drop-down is
 * intercepted and the freemium about box command is executed instead.
 */
using System.Windows;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;

namespace Spirit.Behaviors
{
    public class UIFunctionalityWithoutCommandAttachedBehavior : BaseUIFunctionalityAttachedBehavior
    {
        #region Protected Members

        // it has to be obtained from subClass Behavior
        public static DependencyProperty FunctionalityKeyProperty =
            DependencyProperty.Register("FunctionalityKey", typeof (EnumFunctionalityKey),
                typeof (UIFunctionalityWithoutCommandAttachedBehavior),
                new FrameworkPropertyMetadata(EnumFunctionalityKey.GlobalCategory));

        /// <summary>
        /// The key most recently applied to the element. It is compared against on license changes
        /// and read by the popup handler.
        /// </summary>
        private EnumFunctionalityBehaviorKey _uiElementBehaviorKey;

        public EnumFunctionalityKey FunctionalityKey
        {
            get { return (EnumFunctionalityKey) GetValue(FunctionalityKeyProperty); }
            set { SetValue(FunctionalityKeyProperty, value); }
        }

        #endregion

        #region Base Class Method Overrides

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (AssociatedObject is ButtonDropDown)
            {
                var buttonDropDownUIElement = AssociatedObject as ButtonDropDown;
                // GlobalCategory is the registered default, so this assert catches a
                // FunctionalityKey that was never set.
                DebugTools.DevAssert(FunctionalityKey != EnumFunctionalityKey.GlobalCategory,
                    "Functionality key was not set (or set as GlobalCategory) for UI element with no command.");

                _uiElementBehaviorKey =
                    FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
                SetUIFunctionalityBehaviorKey(AssociatedObject, _uiElementBehaviorKey);

                UpdateUIElementImageForButtonDropDown(buttonDropDownUIElement.Image,
                    buttonDropDownUIElement.ImageSmall,
                    buttonDropDownUIElement.Header,
                    _uiElementBehaviorKey);
                UpdateUIToolTip(buttonDropDownUIElement, _uiElementBehaviorKey);

                // The service reports later license changes through this event, which lets the key
                // and visuals be recomputed.
                FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged +=
                    OnFunctionalityServicePropertyChanged;

                buttonDropDownUIElement.PreviewOpenPopup += ButtonDropDownOnPreviewOpenPopup;
            }
        }

        private void OnFunctionalityServicePropertyChanged(object sender, System.EventArgs eventArgs)
        {
            var newUIElementBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
            // Redundant updates are skipped. For example, a change from Trial to Freemium swaps in
            // lock images and shows only the premium row, while Trial to Trial changes nothing.
            if (newUIElementBehaviorKey != _uiElementBehaviorKey)
            {
                SetAndUpdateElementBehavior(newUIElementBehaviorKey);
            }
        }

        private void SetAndUpdateElementBehavior(EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            _uiElementBehaviorKey = functionalityBehaviorKey;

            if (AssociatedObject is ButtonDropDown)
            {
                var buttonDropDownUIElement = AssociatedObject as ButtonDropDown;
                SetUIFunctionalityBehaviorKey(buttonDropDownUIElement, _uiElementBehaviorKey);

                UpdateUIElementImageForButtonDropDown(buttonDropDownUIElement.Image,
                    buttonDropDownUIElement.ImageSmall,
                    buttonDropDownUIElement.Header,
                    _uiElementBehaviorKey);
                UpdateUIToolTip(buttonDropDownUIElement, _uiElementBehaviorKey);
            }
        }

        private void ButtonDropDownOnPreviewOpenPopup(object sender, RoutedEventArgs e)
        {
            // Only Freemium intercepts the popup: it marks the event handled and runs
            // DisplayFreemiumAboutBox with the element and its functionality key. Any other key
            // leaves the event untouched.
            if (_uiElementBehaviorKey == EnumFunctionalityBehaviorKey.Freemium)
            {
                e.Handled = true;
                AppCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(AssociatedObject, FunctionalityKey), null);
            }
        }

        #endregion
    }
}
