using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>A table region of the worksheet; ActiveCell is the math of the cell being edited, null when none is.</summary>
    public class SpecTableControl : Control
    {
        public IEquationControl ActiveCell { get; set; }

        /// <summary>Hands keyboard focus on to the cell being edited, else takes it itself.</summary>
        public void DelegateFocus()
        {
            var cell = ActiveCell as IInputElement;
            if (cell == null || !cell.Focus())
            {
                Focus();
            }
        }
    }
}
