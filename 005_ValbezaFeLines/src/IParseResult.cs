/*
 * Holds one parsed line: its command, argument, assert flag and console command.
 */
namespace Valbeza.FeLines
{
    public interface IParseResult
    {
        string Command { get; set; }

        string Argument { get; set;  }

        bool IsAssert { get;  }

        ConsoleCommands GetConsoleCommand();
    }
}
