namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A math region's editor, as the help lookup sees it.
    /// </summary>
    public interface IEquationControl
    {
        /// <summary>
        /// Dotted help key of the node being edited
        /// </summary>
        string GetHelpContext();

        /// <summary>
        /// The label the user gave the node being edited
        /// </summary>
        string CurrentNodeLabel { get; }
    }
}
