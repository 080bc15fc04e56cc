using System.Windows.Controls;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>A table region of the worksheet; ActiveCell is the math of the cell being edited, null when none is.</summary>
    public class SpecTableControl : Control
    {
        public IEquationControl ActiveCell { get; set; }
    }
}
