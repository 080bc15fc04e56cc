/*
 * Holds the command name and argument produced by a parse and maps the command onto the
 * ConsoleCommands enum. IsAssert needs an exact, case-sensitive match with "Assert".
 */
using System;


namespace Valbeza.FeLines
{
    /// <summary>
    /// Encapsulates the results of a parse attempt.
    /// </summary>
    public class ParseResult : IParseResult
    {
        public const string AssertCommand = "Assert";

        public string Command { get; set; }
        public string Argument { get; set; }

        public bool IsAssert
        {
            get { return Command == AssertCommand; }
        }

        public ConsoleCommands GetConsoleCommand()
        {
            var command = ConsoleCommands.Unknown;
            // IsDefined is case-sensitive, so only exact enum names map; anything else, or no
            // command, returns Unknown.
            if (!String.IsNullOrEmpty(Command) && Enum.IsDefined(typeof(ConsoleCommands), Command))
            {
                command = (ConsoleCommands)Enum.Parse(typeof(ConsoleCommands), Command, true);
            }
            return command;
        }
    }
}
