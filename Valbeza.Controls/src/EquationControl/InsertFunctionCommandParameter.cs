using System.Linq;

namespace Valbeza.Controls
{
    /// <summary>A function call to insert: the function's name and its arguments as text.</summary>
    public class InsertFunctionCommandParameter
    {
        public InsertFunctionCommandParameter(string functionName, string[] parameters)
        {
            FunctionName = functionName;
            Parameters = parameters ?? new string[0];
        }

        public string FunctionName { get; private set; }
        public string[] Parameters { get; private set; }

        /// <summary>The call as the engine's request form, the arguments as string literals: (READEXCEL "a.xlsx" "Sheet1!A1:B2").</summary>
        public string ToExpression()
        {
            return "(" + FunctionName + string.Concat(Parameters.Select(p => " \"" + (p ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")) + ")";
        }
    }
}
