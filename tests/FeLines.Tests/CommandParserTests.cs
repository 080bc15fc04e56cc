/*
 * Checks CommandParser.Default on console lines: a command with a parenthesised string argument,
 * an @-prefixed path kept with its backslashes, a bare command, empty and comment lines, an
 * unknown dotted name, an assert line, and an unterminated quote that makes parsing throw.
 */
using System;
using Valbeza.FeLines;
using Xunit;

public class CommandParserTests
{
    [Fact]
    public void CommandsWithAndWithoutArgumentsAndEmptyLines()
    {
        var parser = CommandParser.Default;

        var load = parser.Parse("load(\"my tests/a.rbct\")");
        // The command name comes back capitalised as Load, although it was typed as load.
        Assert.Equal("Load", load.Command);
        Assert.Equal("my tests/a.rbct", load.Argument);
        Assert.Equal(ConsoleCommands.Load, load.GetConsoleCommand());
        Assert.Equal(@"C:\my tests\a.rbct", parser.Parse(@"load @""C:\my tests\a.rbct""").Argument);

        var exit = parser.Parse("exit");
        Assert.Equal(ConsoleCommands.Exit, exit.GetConsoleCommand());
        // A command without an argument gets an empty string rather than null; an empty line
        // instead leaves Command null.
        Assert.Equal(string.Empty, exit.Argument);

        var empty = parser.Parse("");
        Assert.Null(empty.Command);
        Assert.Equal(ConsoleCommands.Unknown, empty.GetConsoleCommand());

        // A line whose first non-space character is # is a comment and yields no command.
        Assert.Null(parser.Parse("  # enums Direction").Command);
        Assert.Equal(ConsoleCommands.Unknown, parser.Parse("felines.new_app").GetConsoleCommand());
        Assert.True(parser.Parse("assert a == 2").IsAssert);
        // An unterminated quote raises ArgumentException.
        Assert.Throws<ArgumentException>(() => parser.Parse("load \"a.rbct"));
    }
}
