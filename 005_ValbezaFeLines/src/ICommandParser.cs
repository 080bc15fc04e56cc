/*
 * Parses one string of code into a command, argument and assert flag.
 */
namespace Valbeza.FeLines
{
    public interface ICommandParser
    {
        IParseResult Parse(string code);
    }
}
