using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>
    /// A math region's editor: the node being edited is named by its label and its dotted help key,
    /// both null while no node is.
    /// </summary>
    public class EquationControl : Control, IEquationControl
    {
        public string CurrentNodeLabel { get; set; }

        public string CurrentNodeHelpKey { get; set; }

        public string GetHelpContext()
        {
            return CurrentNodeHelpKey;
        }
    }
}
