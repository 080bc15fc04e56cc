namespace Valbeza.EquationEditor.Tree.Navigation
{
    /// <summary>How the math editor inserts typed text at the caret: on the line, or as a subscript (literal subscript of a name).</summary>
    public enum CaretInsertionTypes
    {
        Normal,
        Subscript
    }
}
