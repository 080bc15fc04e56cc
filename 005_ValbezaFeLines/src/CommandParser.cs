using System;
using System.Text;
using System.Text.RegularExpressions;


namespace Valbeza.FeLines
{

    public class CommandParser : ICommandParser
    {
    public static CommandParser Default = new CommandParser();

    // I don't know what characters we'll need to be able to support, so 
    //  I'm going to be expansive and open up the definition of "identifier."
    public static String IdentifierPattern = @"[@\p{Ll}\p{Lu}][\w-]*";


    public const char EscapeChar = '\\';
    /// <summary>
    /// An argument that starts with @" is kept verbatim. Backslash escapes inside it are not
    /// interpreted.
    /// </summary>
    public const char NoUnescapeArgPrefix = '@';

    /// <summary>
    /// @"...": double-quoted argument that is not unescaped
    /// "...": double-quoted argument in which the escape character escapes the next character
    /// otherwise: a run of characters without whitespace or parentheses that doesn't start a // comment
    /// We can use @" to avoid escaping all the backslashes. We can't use string interpolation anyway because we're passing this to string.Format.
    /// </summary>
    public static String QuotedOrNoSpaceValuePattern = String.Format(
        @"(?:(?:{1}""[^""]*"")|(?:""(?:[^""\{0}]|(?:\{0}.))*"")|(?:(?!//)[^\s\(\)])+)",
        EscapeChar, NoUnescapeArgPrefix);

    /// <summary>
    /// Nicely shimmed and prepends our command name capture group.
    /// </summary>
        private static readonly string commandName = @"(?<commandName>" + IdentifierPattern + @")";
    /// <summary>
    /// Nicely shimmed and prepends our argument capture group.
    /// </summary>
        private static readonly string argument = @"(?<argument>" + QuotedOrNoSpaceValuePattern + @")";
    /// <summary>
    /// Nicely packaged and ready to run in our regex expression.
    /// </summary>
        private static readonly String commandPattern = commandName + @"((\s+|\s*\(\s*)" + argument + @")?";

        private static readonly String commentPattern = @"^\s*#";

    public IParseResult Parse(string code)
    {
        var regexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;

        var result = new ParseResult();

        // Lines whose first non-space character is # are comments. They return an empty result,
        // with Command still null.
        if (Regex.IsMatch(code, commentPattern, regexOptions)) return result;
        if (!Regex.IsMatch(code, commandPattern, regexOptions)) return result;

        var match = Regex.Match(code, commandPattern, regexOptions);
        var commandName = match.Groups["commandName"].Value;
        var tempName = new StringBuilder(commandName);
        // Only the first letter is made uppercase. For example, "assert" becomes "Assert", so it
        // matches AssertCommand and the enum names.
        tempName[0] = Char.ToUpper(tempName[0]);
        result.Command = tempName.ToString();
        result.Argument = UnquoteString(match.Groups["argument"].Value);


        return result;
    }

    /// <summary>
    /// Unquotes a string, if double-quoted. Throws an ArgumentException if the opening double-quote is unmatched.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string UnquoteString(string str)
    {
        // A null input throws at the index check on the next line. An empty string is returned
        // unchanged.
        if (str == string.Empty) return str;
        if (str.Length >= 3 && str[0] == NoUnescapeArgPrefix && str[1] == '"' && str.EndsWith("\""))
        {
            return str.Substring(2, str.Length - 3);
        }
        if (str[0] != '"') return str;
        // A single quote, or text that opens with a quote but does not close with one, is
        // rejected. For example, "\"ab\"" becomes "ab".
        if (str.Length == 1 || !str.EndsWith("\""))
        {
            throw new ArgumentException("value starts with an unmatched double-quote");
        }
        return str.Substring(1, str.Length - 2);
    }
    }

}
