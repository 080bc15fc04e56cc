/*
 * Wraps the command of a drop-down button or context-menu item in a UIFunctionalityCommandWrapper
 * once the element loads. The wrapper's CommandFunctionalityBehaviorKey then drives the attached
 * key, the lock images and, for buttons, the tooltip rows. When the wrapper raises
 * FunctionalityBehaviorChanged, the same updates run again with its current key. When a button's
 * command carries a functionality parameter key, its drop-down items that have no command of their
 * own get a UIFunctionalityWithoutCommandAttachedBehavior. Each of those is keyed from the item's
 * value. The element's CommandTarget is bound into this behavior and forwarded into the wrapper on
 * every change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Spirit.Behaviors
{
    public class UIFunctionalityWithCommandAttachedBehavior : BaseUIFunctionalityAttachedBehavior
    {
        #region Protected Properties

        /// <summary>
        /// Assigned in OnLoaded and stays null for elements that are not an ICommandSource. In that
        /// case OnCommandTargetChanged does nothing.
        /// </summary>
        private ICommandSource AssociatedObjectAsCommandSource { get; set; }

        #endregion

        #region Base Class Method Overrides

        // Set a button to have a command wrapped around it to handle functionalities
        protected override void OnLoaded()
        {
            // The base call must come first. It records the original images and builds the tooltip
            // StackPanel that UpdateUIElementImageForButtonDropDown and UpdateUIToolTip use below.
            base.OnLoaded();

            AssociatedObjectAsCommandSource = AssociatedObject as ICommandSource;
            if (AssociatedObjectAsCommandSource != null)
            {
                var uiCommand = AssociatedObjectAsCommandSource.Command as RoutedUICommand;
                if (uiCommand != null)
                {
                    if (AssociatedObject is ButtonDropDown || AssociatedObject is PrimeContextMenuItem)
                    {
                        UIFunctionalityCommandWrapper uiCommandWrapper = null;

                        if (AssociatedObject is ButtonDropDown)
                        {
                            var buttonDropDownUIElement = AssociatedObject as ButtonDropDown;

                            // Both conditions are needed: the parameter picks the functionality
                            // key on the command, and it does so before the wrapper around that
                            // command is created.
                            if (uiCommand is RoutedUICommandWithFunctionalityParameterKey &&
                                buttonDropDownUIElement.CommandParameter != null)
                            {
                                var functionalityUICommand = uiCommand as RoutedUICommandWithFunctionalityParameterKey;
                                functionalityUICommand.SetFunctionalityKeyAccordingParameter(
                                    buttonDropDownUIElement.CommandParameter);

                                // adding behaviours on each item, which does not have a command of its own
                                foreach (var item in buttonDropDownUIElement.Items)
                                {
                                    if (item is DropDownSelectorItem)
                                    {
                                        var itemChild = item as DropDownSelectorItem;

                                        // Items with their own command are skipped. Each remaining
                                        // item gets a new command-less behavior whose
                                        // FunctionalityKey is looked up from the item's Value.
                                        if (itemChild.Command == null)
                                        {
                                            var step1 = Interaction.GetBehaviors(itemChild);
                                            var step2 = new UIFunctionalityWithoutCommandAttachedBehavior();

                                            step2.FunctionalityKey =
                                                functionalityUICommand.GetFunctionalityKeyAccordingParameter(
                                                    itemChild.Value, true);
                                            // Adding to the item's Interaction behavior collection
                                            // attaches the behavior, so its own OnAttached runs
                                            // and its load-time setup is scheduled.
                                            step1.Add(step2);
                                        }
                                    }
                                }
                            }

                            // Update UI Image and Tooltip

                            uiCommandWrapper = new UIFunctionalityCommandWrapper(uiCommand,
                                AssociatedObject);
                            // From here on the button's Command is the wrapper, and the wrapper's
                            // key decides whether lock images and which tooltip rows are shown.
                            buttonDropDownUIElement.Command = uiCommandWrapper;

                            UpdateUIElementImageForButtonDropDown(buttonDropDownUIElement.Image,
                                buttonDropDownUIElement.ImageSmall,
                                buttonDropDownUIElement.Header, uiCommandWrapper.CommandFunctionalityBehaviorKey);
                            UpdateUIToolTip(buttonDropDownUIElement, uiCommandWrapper.CommandFunctionalityBehaviorKey);
                        }
                        else if (AssociatedObject is PrimeContextMenuItem)
                        {
                            var primeContextMenuIElement = AssociatedObject as PrimeContextMenuItem;

                            uiCommandWrapper = new UIFunctionalityCommandWrapper(uiCommand,
                                AssociatedObject);
                            primeContextMenuIElement.Command = uiCommandWrapper;

                            // Menu items get only the icon update at load; their tooltip is not
                            // touched here.
                            UpdateUIElementImageForPrimeContextMenu(primeContextMenuIElement.Icon,
                                uiCommandWrapper.CommandFunctionalityBehaviorKey);
                        }

                        if (uiCommandWrapper != null)
                        {
                            SetUIFunctionalityBehaviorKey(AssociatedObject,
                                uiCommandWrapper.CommandFunctionalityBehaviorKey);
                            // The handler reads the wrapper's key when the event fires, not when
                            // it is subscribed, so each change applies the latest key.
                            uiCommandWrapper.FunctionalityBehaviorChanged += (sender, e) =>
                                UpdateElementBehavior(AssociatedObject,
                                    uiCommandWrapper.CommandFunctionalityBehaviorKey);
                        }
                        else
                        {
                            DebugTools.DevAssert(false, "The command wrapper have not been initialized.");
                        }
                    }
                    else
                    {
                        DebugTools.DevAssert(false, "Unhandled element type, should be added here.");
                    }

                    // Since we are setting the ICommandSource command time we have to be able to set the target also.
                    BindingOperations.SetBinding(this, CommandTargetProperty, new Binding
                    {
                        Source = AssociatedObject,
                        Path = new PropertyPath("CommandTarget"),
                        Mode = BindingMode.OneWay
                    });
                }
                else
                {
                    DebugTools.DevAssert(false, "Command not RoutedUICommand type.");
                }
            }
            else
            {
                DebugTools.DevAssert(false, "Element of wrong type, cannot hold commands.");
            }
        }

        /// <summary>
        /// Sets the attached key first so that inheriting descendants see the new value. It then
        /// updates images according to the element's type and finally updates the tooltip rows.
        /// </summary>
        private void UpdateElementBehavior(FrameworkElement uiFrameworkElement,
            EnumFunctionalityBehaviorKey commandFunctionalityBehaviorKey)
        {
            SetUIFunctionalityBehaviorKey(uiFrameworkElement, commandFunctionalityBehaviorKey);
            if (uiFrameworkElement is ButtonDropDown)
            {
                UpdateUIElementImageForButtonDropDown(((ButtonDropDown) uiFrameworkElement).Image,
                    ((ButtonDropDown) uiFrameworkElement).ImageSmall, ((ButtonDropDown) uiFrameworkElement).Header,
                    commandFunctionalityBehaviorKey);
            }
            else if (uiFrameworkElement is PrimeContextMenuItem)
            {
                UpdateUIElementImageForPrimeContextMenu(((PrimeContextMenuItem) uiFrameworkElement).Icon,
                    commandFunctionalityBehaviorKey);
            }
            UpdateUIToolTip(uiFrameworkElement, commandFunctionalityBehaviorKey);
        }

        #endregion

        #region CommandTarget Dependency Property

        /// <summary>
        /// Receives the associated element's CommandTarget through the one-way binding set up in
        /// OnLoaded.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof (IInputElement),
                typeof (UIFunctionalityWithCommandAttachedBehavior),
                new FrameworkPropertyMetadata(OnCommandTargetChanged));

        public IInputElement CommandTarget
        {
            get { return (IInputElement) GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        /// <summary>
        /// Forwards the new target only while the element's Command is still a
        /// UIFunctionalityCommandWrapper. A value that is not an IInputElement is passed on as
        /// null.
        /// </summary>
        private static void OnCommandTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiFunctionalityWithCommandAttachedBehaviour = d as UIFunctionalityWithCommandAttachedBehavior;
            if (uiFunctionalityWithCommandAttachedBehaviour != null &&
                uiFunctionalityWithCommandAttachedBehaviour.AssociatedObjectAsCommandSource != null)
            {
                var uiCommandWrapper =
                    uiFunctionalityWithCommandAttachedBehaviour.AssociatedObjectAsCommandSource.Command as
                        UIFunctionalityCommandWrapper;
                if (uiCommandWrapper != null)
                {
                    uiCommandWrapper.CommandTarget = e.NewValue as IInputElement;
                }
            }
        }

        #endregion
    }
}
