using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>A math region of the worksheet: the engine request it holds and the result it shows.</summary>
    public class WorksheetRegion : TextBlock
    {
        public WorksheetRegion(string expression)
        {
            Expression = expression;
            Text = expression;
            Focusable = true;
        }

        /// <summary>A click makes the region the worksheet's active item (the one it finds from, designates, replaces in).</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
        }

        public string Expression { get; private set; }

        /// <summary>The engine's handle of the region's node; 0 while it is not in the engine.</summary>
        public int Handle { get; set; }

        public string Result { get; private set; }

        /// <summary>Shows the value the engine gave back: its result (number, string, matrix) or its error.</summary>
        public void ShowResult(IDictionary value)
        {
            Result = EngineValue.Text(value);
            Text = Result == null ? Expression : Expression + " = " + Result;
        }

        /// <summary>A region whose designation is shown (ShowInputOutputDesignation) is marked by its background.</summary>
        static WorksheetRegion()
        {
            DocumentAttachedProperties.ShowInputOutputDesignationProperty.OverrideMetadata(typeof(WorksheetRegion), new FrameworkPropertyMetadata(false,
                (d, e) => ((WorksheetRegion)d).Background = (bool)e.NewValue ? Brushes.LightYellow : null));
        }

        /// <summary>Takes a new request (the engine's node is updated by the worksheet).</summary>
        internal void SetExpression(string expression)
        {
            Expression = expression;
            Text = expression;
        }
    }
}
