/*
 * Runs an action once a FrameworkElement has loaded: at once if it already has, otherwise from a
 * one-shot Loaded handler that unsubscribes itself before running.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Core
{
    public class FrameworkElementFacade : IFrameworkElementFacade
    {
        public void ExecuteOnLoad(object element, Action action)
        {
            // Throws InvalidCastException when element is not a FrameworkElement.
            var frameworkElement = (FrameworkElement)element;
            if (frameworkElement.IsLoaded)
            {
                action();
                return;
            }
            // Assigned null first so the lambda can refer to itself when unsubscribing.
            RoutedEventHandler onLoaded = null;
            onLoaded = (sender, args) =>
            {
                frameworkElement.Loaded -= onLoaded;
                action();
            };
            frameworkElement.Loaded += onLoaded;
        }
    }
}
