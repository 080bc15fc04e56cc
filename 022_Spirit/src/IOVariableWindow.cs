using System;
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    ///  This class is for using with Input and Solve Block (PrimeInputSolveWindow). Can be used in IO Table and the ItemControl 
    /// columns.
    /// </summary>
    public class AliasTextBox : TextBox
    {
        /// <summary>
        /// Event is called when left mouse button (or any other) is pressed down in this TextBox.
        /// </summary>
        public event Action<TextBox> PreMouseDown;

        /// <summary>
        /// The event is raised before base handling so listeners act before the box takes focus.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Fire PreMouseDown event to notify parents that this TextBox is about to get focus
            if (PreMouseDown != null)
                PreMouseDown(this);

            base.OnMouseDown(e);
        }
    }

    /// <summary>
    /// Property names and paths shared between the IO table columns and their bindings.
    /// </summary>
    public static class IOWindowConstants
    {
        public const string Alias = "Alias";
        public const string IdName = "IdName";
        public const string Region = "Region";

        /// <summary>
        /// Built once from the names above, so a renamed property needs only the constant changed.
        /// </summary>
        public static readonly PropertyPath AliasPath = new PropertyPath(Alias);
        public static readonly PropertyPath IdNamePath = new PropertyPath(IdName);
    }
}
