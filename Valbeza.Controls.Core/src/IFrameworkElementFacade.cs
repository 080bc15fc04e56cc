using System;
using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>What the program does with framework elements, as a service that tests can replace.</summary>
    public interface IFrameworkElementFacade
    {
        /// <summary>Runs the action once the element (a FrameworkElement) is loaded: at once when it is already.</summary>
        void ExecuteOnLoad(object element, Action action);
    }
}
