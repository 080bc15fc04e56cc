namespace Valbeza.FeLines
{
    /// <summary>
    /// The interactive runner's own commands, named as CommandParser gives them (first letter
    /// upper-cased); any other line is Ruby code.
    /// </summary>
    public enum ConsoleCommands
    {
        Unknown,
        Help,
        Exit,
        Load,
        Enums
    }
}
