/*
 * Fills the public fields of an options object from a command line array, guided by attributes on
 * those fields. ParseArgumentsWithUsage first builds an Argument wrapper for each attributed field
 * and indexes non-default ones by long and short name. It then routes each text to an option or to
 * the default field, where Argument.Add converts it and gathers it. Finally Finish writes the
 * gathered values, or the attribute's default, into every field. Errors are passed to the caller's
 * ErrorReporter and, when any occurred, the usage text follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Valbeza.ThirdParty
{
    /// <summary>
    /// Callback delegate type of the CommandLineParser class
    /// </summary>
    /// <param name="message">An error message that describes the error during parsing</param>
    public delegate void ErrorReporter(string message);

    /// <summary>
    /// Marks a public field of an options object as a command line option, named /LongName or /ShortName
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArgumentAttribute : Attribute
    {
        public ArgumentAttribute(ArgumentType type)
        {
            Type = type;
        }

        public ArgumentType Type { get; private set; }
        /// <summary>
        /// Registered as a second key for the same Argument, so /ShortName and /LongName share one
        /// set of values.
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// The field's name when not set
        /// </summary>
        public string LongName { get; set; }
        /// <summary>
        /// Shown after the option's form in the usage text.
        /// </summary>
        public string HelpText { get; set; }
        /// <summary>
        /// Stored in the field when the option is not given
        /// </summary>
        public object DefaultValue { get; set; }
    }

    /// <summary>
    /// Marks the field that takes the arguments that are not options
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DefaultArgumentAttribute : ArgumentAttribute
    {
        /// <summary>
        /// Such a field takes no name or short name, and it is left out of the option lookup.
        /// </summary>
        public DefaultArgumentAttribute(ArgumentType type) : base(type)
        {
        }
    }

    /// <summary>
    /// Parses a command line into the fields of an options object that carry an ArgumentAttribute.
    /// An option is written /name, -name or --name, by its short or long name; its value follows a
    /// colon (/culture:en-US). A bool option alone is true; name+ and name- give true and false.
    /// An array field takes every occurrence; any other field one, or the last with Multiple.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Returns false after reporting each error and then the usage text
        /// </summary>
        public static bool ParseArgumentsWithUsage(string[] arguments, object destination, ErrorReporter reporter)
        {
            // Keys are compared case-sensitively, and a later field with the same name or short
            // name replaces the earlier entry.
            var options = new Dictionary<string, Argument>();
            var all = new List<Argument>();
            Argument defaultArgument = null;
            foreach (FieldInfo field in destination.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var attribute = (ArgumentAttribute)Attribute.GetCustomAttribute(field, typeof(ArgumentAttribute));
                if (attribute == null)
                {
                    continue;
                }
                var argument = new Argument(field, attribute);
                all.Add(argument);
                if (attribute is DefaultArgumentAttribute)
                {
                    // If several fields carry this attribute, only the last one receives texts,
                    // but each one is still finished and listed in the usage text.
                    defaultArgument = argument;
                    continue;
                }
                options[argument.Name] = argument;
                if (attribute.ShortName != null)
                {
                    options[attribute.ShortName] = argument;
                }
            }

            // Combined with &= so a failure never stops later arguments from being checked and
            // every Finish from running.
            bool valid = true;
            foreach (string text in arguments)
            {
                // A lone "-" or "/" is too short to be an option and goes to the default field.
                if (text.Length > 1 && (text[0] == '/' || text[0] == '-'))
                {
                    string option = text.Substring(text.StartsWith("--") ? 2 : 1);
                    int colon = option.IndexOf(':');
                    string name = colon < 0 ? option : option.Substring(0, colon);
                    string value = colon < 0 ? null : option.Substring(colon + 1);
                    Argument argument;
                    // The +/- suffix is split off only when there is no colon and the whole name
                    // is not itself an option, so "/verbose-" becomes name "verbose" with value
                    // "-".
                    if (value == null && !options.ContainsKey(name) && (name.EndsWith("+") || name.EndsWith("-")))
                    {
                        value = name.Substring(name.Length - 1);
                        name = name.Substring(0, name.Length - 1);
                    }
                    if (options.TryGetValue(name, out argument))
                    {
                        valid &= argument.Add(value, text, reporter);
                    }
                    else
                    {
                        reporter(string.Format("Unrecognized command line argument '{0}'", text));
                        valid = false;
                    }
                }
                else if (defaultArgument != null)
                {
                    // The whole text is the value, so "file.txt" is converted to the default
                    // field's element type.
                    valid &= defaultArgument.Add(text, text, reporter);
                }
                else
                {
                    reporter(string.Format("Unrecognized command line argument '{0}'", text));
                    valid = false;
                }
            }

            foreach (Argument argument in all)
            {
                // Runs for every field, not only the ones given, so defaults are applied and
                // required options are checked.
                valid &= argument.Finish(destination, reporter);
            }
            if (!valid)
            {
                // The usage text goes to the reporter after all error messages.
                reporter(Usage(all));
            }
            return valid;
        }

        /// <summary>
        /// Lists fields in declaration order: the default field as &lt;name&gt;, with "..." for an
        /// array, and bool options as /name[+|-].
        /// </summary>
        private static string Usage(IEnumerable<Argument> arguments)
        {
            var usage = new StringBuilder("Usage:");
            foreach (Argument argument in arguments)
            {
                ArgumentAttribute attribute = argument.Attribute;
                usage.AppendLine();
                if (attribute is DefaultArgumentAttribute)
                {
                    usage.Append("    <" + argument.Name + ">" + (argument.Field.FieldType.IsArray ? "..." : ""));
                }
                else
                {
                    usage.Append("    /" + argument.Name + (argument.ElementType == typeof(bool) ? "[+|-]" : ":<value>"));
                    if (attribute.ShortName != null)
                    {
                        usage.Append(" (/" + attribute.ShortName + ")");
                    }
                }
                usage.Append("  " + attribute.HelpText);
                if (attribute.DefaultValue != null)
                {
                    usage.Append(" Default: " + attribute.DefaultValue);
                }
            }
            return usage.ToString();
        }

        private sealed class Argument
        {
            public readonly FieldInfo Field;
            public readonly ArgumentAttribute Attribute;
            /// <summary>
            /// Holds converted values in the order given, and Finish reads from it.
            /// </summary>
            private readonly ArrayList values = new ArrayList();

            public Argument(FieldInfo field, ArgumentAttribute attribute)
            {
                Field = field;
                Attribute = attribute;
            }

            public string Name
            {
                get { return Attribute.LongName ?? Field.Name; }
            }

            public Type ElementType
            {
                get { return Field.FieldType.IsArray ? Field.FieldType.GetElementType() : Field.FieldType; }
            }

            public bool Add(string value, string text, ErrorReporter reporter)
            {
                // The count check comes before conversion, so a second use of a single-valued
                // option is reported as a duplicate even if its value is invalid.
                bool multiple = (Attribute.Type & ArgumentType.Multiple) != 0;
                if (values.Count > 0 && !multiple)
                {
                    reporter(string.Format("Duplicate '{0}' argument", Name));
                    return false;
                }
                object converted;
                if (!Convert(value, out converted))
                {
                    // With no value the message uses only the name, as for "/count" on an int
                    // field.
                    reporter(string.Format(value == null ? "The '{1}' option needs a value, as in /{1}:value" : "'{0}' is not a valid value for the '{1}' command line option", value, Name));
                    return false;
                }
                // Compares boxed values with Equals, so "/n:1" and "/n:01" on an int field count
                // as the same value.
                if ((Attribute.Type & ArgumentType.Unique) != 0 && values.Contains(converted))
                {
                    reporter(string.Format("Duplicate '{0}' argument '{1}'", Name, text));
                    return false;
                }
                values.Add(converted);
                return true;
            }

            public bool Finish(object destination, ErrorReporter reporter)
            {
                if (Field.FieldType.IsArray)
                {
                    // An array field is always set, to an empty array when the option never
                    // appeared.
                    Field.SetValue(destination, values.ToArray(ElementType));
                }
                else if (values.Count > 0)
                {
                    // Only a Multiple field can hold more than one value here, and the last one
                    // given wins.
                    Field.SetValue(destination, values[values.Count - 1]);
                }
                else if (Attribute.DefaultValue != null)
                {
                    // Assigned as is through reflection, so the default must fit the field's type.
                    Field.SetValue(destination, Attribute.DefaultValue);
                }
                // Checked after assignment, so a required option with a DefaultValue still fails
                // when not given.
                if (values.Count == 0 && (Attribute.Type & ArgumentType.Required) != 0)
                {
                    reporter(string.Format("Missing required argument '{0}'", Name));
                    return false;
                }
                return true;
            }

            private bool Convert(string value, out object converted)
            {
                converted = null;
                Type type = ElementType;
                if (type == typeof(bool))
                {
                    // Null (bare /name) and "+" give true; "-" leaves flag false and passes the
                    // check; any other text must parse, so "True" works but "yes" fails.
                    bool flag = value == null || value == "+";
                    if (flag || value == "-" || bool.TryParse(value, out flag))
                    {
                        converted = flag;
                        return true;
                    }
                    return false;
                }
                // Every non-bool option needs a value after the colon.
                if (value == null)
                {
                    return false;
                }
                try
                {
                    // Enum names match regardless of case; other types use invariant culture, so
                    // "/ratio:1.5" parses as 1.5 whatever the machine's locale, and "1.5" into an
                    // int fails.
                    converted = type.IsEnum ? Enum.Parse(type, value, true) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
                {
                    return false;
                }
            }
        }
    }
}
