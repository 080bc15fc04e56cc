/*
 * Turns a ribbon drop-down button or context-menu item into one that can show a locked or unlocked
 * state. Once the element has loaded, it records the element's original image sources and looks up
 * two lock images from resources. For a ButtonDropDown it also rebuilds the tooltip into a
 * three-row StackPanel. Derived behaviors then pass a functionality behavior key to the protected
 * update methods. These either swap in lock images or restore the recorded sources, and they show
 * or collapse tooltip rows. The update methods rely on state that OnLoaded builds, so OnLoaded
 * must run first. The key is also published on the element as an inherited read-only attached
 * property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using Image = System.Windows.Controls.Image;

namespace Spirit.Behaviors
{
    public class BaseUIFunctionalityAttachedBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Member order doubles as the child index in the tooltip StackPanel: Original is 0, Trial
        /// is 1 and Freemium is 2. AddTrialAndFreemiumToolTip adds children in this order, and
        /// SetStackPanelChildrenVisibility casts the same members to indexes, so both stay in step.
        /// Adding a member also changes the expected child count.
        /// </summary>
        internal enum StackPanelToolTipEnum
        {
            OriginalToolTip,
            TrialToolTip,
            FreemiumToolTIp
        }


        /// <summary>
        /// Filled only during OnLoaded, and each stays null when that slot did not hold an Image at
        /// load time. A null source makes both the replace and restore helpers skip the matching
        /// slot.
        /// </summary>
        private ImageSource _originalImageSource;
        private ImageSource _originalImageSmallSource;
        private ImageSource _originalHeaderImageSource;
        private ImageSource _originalIconImageSource;

        /// <summary>
        /// Either can be null when its resource is not found, and then ShouldReplaceWithLockImages
        /// never returns true.
        /// </summary>
        private Image _lockImage32X32;
        private Image _lockImage16X16;

        /// <summary>
        /// The number of enum members, which is 3 here. SetStackPanelChildrenVisibility requires
        /// exactly this many children before it indexes into the panel.
        /// </summary>
        private static readonly int _stackPanelToolTipEnumCount = Enum.GetNames(typeof(StackPanelToolTipEnum)).Length;

        /// <summary>
        /// Registered read-only with Inherits, so elements below the associated element read the
        /// same key unless one of them has its own value. The default is Enabled. Only code holding
        /// this key, through SetUIFunctionalityBehaviorKey, can write it.
        /// </summary>
        private static readonly DependencyPropertyKey _uiFunctionalityBehaviorKeyPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("UIFunctionalityBehaviorKey", typeof (EnumFunctionalityBehaviorKey),
                typeof (BaseUIFunctionalityAttachedBehavior),
                new FrameworkPropertyMetadata(EnumFunctionalityBehaviorKey.Enabled,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty UIFunctionalityBehaviorKeyProperty =
            _uiFunctionalityBehaviorKeyPropertyKey.DependencyProperty;

        protected override void OnAttached()
        {
            base.OnAttached();

            // OnLoaded is not called directly here; it is passed with the element to the
            // registered facade's ExecuteOnLoad. Derived classes do all their setup by overriding
            // OnLoaded.
            AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(AssociatedObject, OnLoaded);
        }

        /// <summary>
        /// Overrides must call this first, because the recorded sources, the lock images and the
        /// rebuilt tooltip are all read by the update methods they call afterwards.
        /// </summary>
        protected virtual void OnLoaded()
        {
            var buttonDropDown = AssociatedObject as ButtonDropDown;
            if (buttonDropDown != null)
            {
                ButtonDropDown buttonDropDownUIElement = buttonDropDown;

                GetLockImages(buttonDropDownUIElement);

                // Only Image content is recorded, and any other content type leaves the field
                // null.
                if (buttonDropDownUIElement.Image is Image)
                    _originalImageSource = (buttonDropDownUIElement.Image as Image).Source;
                if (buttonDropDownUIElement.ImageSmall is Image)
                    _originalImageSmallSource = (buttonDropDownUIElement.ImageSmall as Image).Source;
                // The Header is a fallback and is recorded only when neither Image nor ImageSmall
                // produced a source. A button that has a large or small image therefore never has
                // its header swapped.
                if (_originalImageSource == null && _originalImageSmallSource == null &&
                    buttonDropDownUIElement.Header is Image)
                    _originalHeaderImageSource = (buttonDropDownUIElement.Header as Image).Source;
                // Only ButtonDropDown tooltips are restructured into the three-row panel; menu
                // items keep their tooltip as it is.
                AddTrialAndFreemiumToolTip(buttonDropDownUIElement.ToolTip);
            }
            else
            {
                var si = AssociatedObject as PrimeContextMenuItem;
                if (si != null)
                {
                    var uiElement = si;

                    GetLockImages(uiElement);
                    // Menu items record just their Icon source.
                    if (uiElement.Icon is Image)
                        _originalIconImageSource = (uiElement.Icon as Image).Source;
                }
                else if (AssociatedObject is TreeView)
                {
                }
                else
                {
                    // Any other element type records nothing, so later update calls find null
                    // sources and change no images.
                    DebugTools.DevAssert(false, "Unhandled element type, should be added here.");
                }
            }
        }

        /// <summary>
        /// Runs on every load and overwrites both fields with whatever the resource lookup from
        /// this element finds, including null.
        /// </summary>
        private void GetLockImages(FrameworkElement uiElement)
        {
            _lockImage32X32 = uiElement.TryFindResource("Ribbon.Images.FreemiumLockImage32x32") as Image;
            _lockImage16X16 = uiElement.TryFindResource("Ribbon.Images.FreemiumLockImage16x16") as Image;
        }

        protected void UpdateUIElementImageForButtonDropDown(object buttonDropDownImage,
            object buttonDropDownImageSmall, object buttonDropDownHeaderImage,
            EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            // When this is true, each slot that had an original image at load gets a lock image.
            // Otherwise every recorded source is written back, which undoes an earlier lock swap.
            // For example, a change from Freemium to Trial restores the button's own images.
            if (ShouldReplaceWithLockImages(functionalityBehaviorKey))
            {
                ReplaceWithAppropiateLockImageIfOriginalImageExist(_originalImageSource, buttonDropDownImage);
                ReplaceWithAppropiateLockImageIfOriginalImageExist(_originalImageSmallSource, buttonDropDownImageSmall);
                ReplaceWithAppropiateLockImageForHeaderImageIfOriginalImageExist(_originalHeaderImageSource,
                    buttonDropDownHeaderImage);
            }
            else
            {
                RestoreOriginalImagesIfExist(_originalImageSource, buttonDropDownImage);
                RestoreOriginalImagesIfExist(_originalImageSmallSource, buttonDropDownImageSmall);
                RestoreOriginalImagesIfExist(_originalHeaderImageSource, buttonDropDownHeaderImage);
            }
        }

        protected void UpdateUIElementImageForPrimeContextMenu(object primeContextMenuIconImage,
            EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            if (ShouldReplaceWithLockImages(functionalityBehaviorKey))
                ReplaceWithAppropiateLockImageIfOriginalImageExist(_originalIconImageSource, primeContextMenuIconImage);
            else
                RestoreOriginalImagesIfExist(_originalIconImageSource, primeContextMenuIconImage);
        }

        /// <summary>
        /// Returns true only for Freemium, and only when both lock images were found. Enabled and
        /// Trial return false, and an unknown value asserts and also returns false, so images get
        /// restored.
        /// </summary>
        private bool ShouldReplaceWithLockImages(EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            var retVal = false;

            switch (functionalityBehaviorKey)
            {
                case EnumFunctionalityBehaviorKey.Freemium:
                    if (_lockImage32X32 != null && _lockImage16X16 != null)
                        retVal = true;
                    break;
                case EnumFunctionalityBehaviorKey.Enabled:
                case EnumFunctionalityBehaviorKey.Trial:
                    retVal = false;
                    break;
                default:
                    DebugTools.DevAssert(false, "Argument functionalityBehaviorKey out of range.");
                    break;
            }

            return retVal;
        }


        // Replaces the image with a lock image but depending on the size of the image we use.
       private void ReplaceWithAppropiateLockImageIfOriginalImageExist(ImageSource originalImageSource,
            object currentElementImage)
        {
            // The recorded original source serves as the marker that this slot held an Image at
            // load.
            if (originalImageSource != null)
            {
                var imageObject = currentElementImage as Image;
                if (imageObject != null)
                {
                    // The lock size is picked by matching the element image's Width against each
                    // lock image's Width, trying the 32x32 one first. If a Width was never set it
                    // is NaN, and NaN never compares equal, so no swap happens and the assert
                    // fires.
                    if (imageObject.Width == _lockImage32X32.Width)
                        imageObject.Source = _lockImage32X32.Source;
                    else if (imageObject.Width == _lockImage16X16.Width)
                        imageObject.Source = _lockImage16X16.Source;
                    else
                        DebugTools.DevAssert(false, "Could not match images width.");
                }
                else
                {
                    DebugTools.DevAssert(false, "Current Element Image not of Image type.");
                }
            }
        }

        private void ReplaceWithAppropiateLockImageForHeaderImageIfOriginalImageExist(ImageSource originalImageSource,
            object currentElementImage)
        {
            if (originalImageSource != null)
            {
                var imageObject = currentElementImage as Image;
                if (imageObject != null)
                {
                    // Header images must match the operator image width and height from
                    // OperatorMenuItemConverter exactly, and they always receive the 32x32 lock
                    // source.
                    if (imageObject.Width == OperatorMenuItemConverter.OperatorImageWidth &&
                        imageObject.Height == OperatorMenuItemConverter.OperatorImageHeight)
                        imageObject.Source = _lockImage32X32.Source;
                    else
                        DebugTools.DevAssert(false, "Could not match image width and height.");
                }
                else
                {
                    DebugTools.DevAssert(false, "Current Element Image not of Image type.");
                }
            }
        }

        /// <summary>
        /// Writes the recorded source back into the current Image, and does nothing when no source
        /// was recorded.
        /// </summary>
        private static void RestoreOriginalImagesIfExist(ImageSource originalImageSource, object currentElementImage)
        {
            if (originalImageSource != null)
            {
                var imageObject = currentElementImage as Image;
                if (imageObject != null)
                    imageObject.Source = originalImageSource;
                else
                    DebugTools.DevAssert(false, "Current Element Image not of Image type.");
            }
        }

        /// <summary>
        /// Runs only when the tooltip is a ToolTip whose Content is a TextBlock. Otherwise the
        /// tooltip is left unchanged, and later calls to UpdateUIToolTip find no StackPanel and
        /// assert.
        /// </summary>
        private void AddTrialAndFreemiumToolTip(object toolTipObject)
        {
            if (toolTipObject != null)
            {
                var toolTip = toolTipObject as ToolTip;
                if (toolTip != null)
                {
                    var buttonToolTip = toolTip.Content as TextBlock;
                    if (buttonToolTip != null)
                    {
                        var stackPanelToolTip = new StackPanel();
                        // The TextBlock must be detached from the ToolTip by replacing Content
                        // before it is added as a child. A WPF element can have only one logical
                        // parent.
                        toolTip.Content = stackPanelToolTip;

                        // Each enum member adds exactly one child, in declaration order, so the
                        // panel ends up with _stackPanelToolTipEnumCount children.
                        foreach (StackPanelToolTipEnum stackPanelToolTipEnum in Enum.GetValues(
                            typeof (StackPanelToolTipEnum)))
                        {
                            switch (stackPanelToolTipEnum)
                            {
                                case StackPanelToolTipEnum.OriginalToolTip:
                                    stackPanelToolTip.Children.Add(buttonToolTip);
                                    break;
                                case StackPanelToolTipEnum.TrialToolTip:
                                    var trialFunctionalityTextBlock =
                                        AssociatedObject.TryFindResource(
                                            "Ribbon.ToolTips.TrialFunctionalityThatWillExpire") as TextBlock;
                                    AddToolTipToStackPanel(stackPanelToolTip, trialFunctionalityTextBlock);
                                    break;
                                case StackPanelToolTipEnum.FreemiumToolTIp:
                                    var premiumFunctionalityOnlyTextBlock =
                                        AssociatedObject.TryFindResource("Ribbon.ToolTips.PremiumFunctionalityOnly") as
                                            TextBlock;
                                    AddToolTipToStackPanel(stackPanelToolTip, premiumFunctionalityOnlyTextBlock);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        DebugTools.DevAssert(false, "Button ToolTip is not of TextBlock type.");
                        return;
                    }
                }
                else
                {
                    DebugTools.DevAssert(false, "Element ToolTip is not of ToolTip type.");
                }
            }
        }

        /// <summary>
        /// A missing resource still adds an empty TextBlock, so each row keeps its enum index and
        /// the count check still passes.
        /// </summary>
        private static void AddToolTipToStackPanel(StackPanel stackPanel, TextBlock toolTip)
        {
            if (toolTip != null)
            {
                stackPanel.Children.Add(toolTip);
            }
            else
            {
                // if it could not find the resource we still need to feel stackpanel to display if the licence changes
                stackPanel.Children.Add(new TextBlock());
            }
        }

        // Update Turtorial Text depending on the behaviour
        protected void UpdateUIToolTip(FrameworkElement element, EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            // Maps the key to visible rows: Enabled shows only the original text, Trial shows the
            // original plus the trial notice, and Freemium shows only the premium notice. A null
            // tooltip, or one that is not a ToolTip, is ignored.
            if (element.ToolTip != null)
            {
                var toolTipObject = element.ToolTip as ToolTip;
                if (toolTipObject != null)
                {
                    // Any exception raised while setting visibility is reported through DevAssert
                    // and not thrown to the caller.
                    try
                    {
                        var toolTipStackPanel = toolTipObject.Content as StackPanel;
                        switch (functionalityBehaviorKey)
                        {
                            case EnumFunctionalityBehaviorKey.Enabled:
                                SetStackPanelChildrenVisibility(toolTipStackPanel, Visibility.Visible,
                                    Visibility.Collapsed,
                                    Visibility.Collapsed);
                                break;
                            case EnumFunctionalityBehaviorKey.Trial:
                                SetStackPanelChildrenVisibility(toolTipStackPanel, Visibility.Visible,
                                    Visibility.Visible,
                                    Visibility.Collapsed);
                                break;
                            case EnumFunctionalityBehaviorKey.Freemium:
                                SetStackPanelChildrenVisibility(toolTipStackPanel, Visibility.Collapsed,
                                    Visibility.Collapsed,
                                    Visibility.Visible);
                                break;
                            default:
                                DebugTools.DevAssert(false, "Argument functionalityBehaviorKey out of range.");
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        DebugTools.DevAssert(false, e.Message);
                    }
                }
            }
        }

        private static void SetStackPanelChildrenVisibility(StackPanel toolTipStackPanel,
            Visibility visibilityOriginalToolTip, Visibility visibilityTrialToolTip, Visibility visibilityFreemiumToolTip)
        {
            // A null panel, or one whose child count differs from the enum count, is left
            // unchanged. For example, a tooltip that was never rebuilt has no StackPanel and so is
            // skipped.
            if (toolTipStackPanel != null && toolTipStackPanel.Children.Count == _stackPanelToolTipEnumCount)
            {
                toolTipStackPanel.Children[(int) StackPanelToolTipEnum.OriginalToolTip].Visibility =
                    visibilityOriginalToolTip;
                toolTipStackPanel.Children[(int) StackPanelToolTipEnum.TrialToolTip].Visibility = visibilityTrialToolTip;
                toolTipStackPanel.Children[(int) StackPanelToolTipEnum.FreemiumToolTIp].Visibility =
                    visibilityFreemiumToolTip;
            }
            else
            {
                DebugTools.DevAssert(false,
                    "Invalid or missing parameters for setting the tooltip StackPanel children visibility.");
            }
        }

        /// <summary>
        /// Because the property inherits, an element with no value of its own gets its nearest
        /// ancestor's key, or Enabled.
        /// </summary>
        public static EnumFunctionalityBehaviorKey GetUIFunctionalityBehaviorKey(DependencyObject d)
        {
            return (EnumFunctionalityBehaviorKey) d.GetValue(UIFunctionalityBehaviorKeyProperty);
        }

        /// <summary>
        /// Writes through the private key, which is how derived behaviors publish the current key
        /// on their element.
        /// </summary>
        protected static void SetUIFunctionalityBehaviorKey(DependencyObject d,
            EnumFunctionalityBehaviorKey functionalityBehaviorKey)
        {
            d.SetValue(_uiFunctionalityBehaviorKeyPropertyKey, functionalityBehaviorKey);
        }
    }
}
