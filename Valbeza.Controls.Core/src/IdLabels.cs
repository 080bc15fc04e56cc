namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Labels that tell what an identifier names.
    /// </summary>
    public enum IdLabels
    {
        Symbolic,
        Variable,
        Function,
        Unit,
        Constant,
        Keyword,
        System,
    }
}
