using System.Collections;
using System.Windows.Controls;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>A math region of the worksheet: the engine request it holds and the result it shows.</summary>
    public class WorksheetRegion : TextBlock
    {
        public WorksheetRegion(string expression)
        {
            Expression = expression;
            Text = expression;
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

        /// <summary>Takes a new request (the engine's node is updated by the worksheet).</summary>
        internal void SetExpression(string expression)
        {
            Expression = expression;
            Text = expression;
        }
    }
}
