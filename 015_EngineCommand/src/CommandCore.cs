using System;
using System.Collections.Generic;

namespace Engine.Command
{
    // The command core's names: enums, exceptions and attributes of the script commands.
    // Several constants are written under two names in the code; both names are members here.

    public enum DisplayModeName
    {
        SimplifiedXML, UnsimplifiedXML, String,
        Visual = String,
        XML = SimplifiedXML,
        SimplifiedXmlDisplayModeName = SimplifiedXML,
        UnsimplifiedXmlDisplayModeName = UnsimplifiedXML,
        StringDisplayModeName = String,
    }

    public enum InputModeName
    {
        RL, Mathcad, MuPad, Command,
        MuPAD = MuPad,
        InputAsRequestLanguageRequest = RL,
        InputAsMathcadRequest = Mathcad,
    }

    public enum EditingModeName
    {
        AddAfterModeName, AddAfterAndSetModeName, AddBeforeModeName, AddBeforeAndSetModeName,
        AddChildModeName, AddChildAfterModeName, AddRegionAfterModeName, AddRegionBeforeModeName,
        EditValueModeName, InsertModeName, UpdateModeName,
    }

    /// <summary>
    /// A script's status, as flags: --level names the statuses required to pass (parsed from
    /// lower-case names, several joined by commas). A script that declares none is unknown.
    /// </summary>
    [Flags]
    public enum DocumentStatusName
    {
        unknown = 1, normal = 2, experimental = 4, future = 8, disabled = 16,
        Unknown = unknown, ExpectingStatus = unknown, Normal = normal, DisabledStatus = disabled,
    }

    public enum AssertionGroupType { OR, AND, ONE, NONE, AssertAnyType = OR }

    public enum TimeoutModeName
    {
        Announce, Debug, Error, Ignore,
        AnnounceTimeoutModeName = Announce, ErrorTimeoutModeName = Error, IgnoreTimeoutModeName = Ignore,
    }

    public enum ShowScalarModeName { Single, ComplexParts, ShowScalarSingleName = Single, ShowScalarMultipleName = ComplexParts }

    public enum ShowMatrixModeName { Single, Multiple, ShowMatrixSingleName = Single, ShowMatrixMultipleName = Multiple }

    public enum MatrixDirectionName { RowMajor, ColumnMajor, RowMajorDirection = RowMajor, ColumnMajorDirection = ColumnMajor }

    /// <summary>What a disabled or optional script does: stop (hurry) or run on as optional.</summary>
    public enum IgnorableActionName
    {
        Optional, Hurry,
        ContinueTestIgnorableActionName = Optional, TerminateTestIgnorableActionName = Hurry,
    }

    public enum AssertionType { Value, ErrorMessage }

    /// <summary>Flags: AffixEval tests Inert as a bit.</summary>
    [Flags]
    public enum RegionClassification { Inert = 1, Evaluation = 2, Fragment = 4, Definition = 8 }

    public enum AlertLevelName { Info, Announce, Error }

    /// <summary>A request and the input mode it is written in.</summary>
    public class CommandPair
    {
        public readonly string Request;
        public readonly InputModeName Mode;

        public CommandPair(string request, InputModeName mode)
        {
            Request = request;
            Mode = mode;
        }
    }

    public delegate void StringNoticer(string s);

    /// <summary>Ends the run normally.</summary>
    public class DoneException : Exception
    {
        public DoneException() : base("Done.") { }
    }

    /// <summary>Ends the run without the summary.</summary>
    public class DoneQuietlyException : DoneException { }

    /// <summary>A command that could not be carried out.</summary>
    public class RequestFailure : Exception
    {
        public RequestFailure(string message) : base(message) { }
        public RequestFailure(string fmt, params object[] args) : base(string.Format(fmt, args)) { }

        public static void Throw(string message)
        {
            throw new RequestFailure(message);
        }
    }

    /// <summary>A failed assertion, with hints for finding the cause.</summary>
    public class AssertionFailure : Exception
    {
        List<string> m_Hints = new List<string>();

        public AssertionFailure(string message) : base(message) { }

        public bool Explicit { get; set; }
        public bool HintsSeen { get; set; }
        public List<string> Hints { get { return m_Hints; } }
        public bool HintsWaiting { get { return m_Hints.Count > 0 && !HintsSeen; } }

        public void AddHint(string fmt, params object[] args)
        {
            m_Hints.Add(args.Length == 0 ? fmt : string.Format(fmt, args));
        }
    }

    /// <summary>The script declared a status its run does not require.</summary>
    public class NotRequiredException : Exception
    {
        public NotRequiredException() : base("Script not required.") { }
    }

    /// <summary>The script was disabled; the message is the reason.</summary>
    public class DisabledException : Exception
    {
        public DisabledException(string reason) : base(reason) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class HandlerForAttribute : Attribute
    {
        public readonly string CommandName;
        public readonly string Documentation;
        public HandlerForAttribute(string commandName, string documentation)
        {
            CommandName = commandName;
            Documentation = documentation;
        }
    }

    /// <summary>The engine interface members a command exercises, comma-separated.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UsesInterfaceAttribute : Attribute
    {
        public readonly string CommandName;
        public readonly List<string> InterfaceCrossRefs = new List<string>();
        public UsesInterfaceAttribute(string commandName, string interfaces)
        {
            CommandName = commandName;
            foreach (string s in interfaces.Split(','))
                if (s.Trim().Length > 0) InterfaceCrossRefs.Add(s.Trim());
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AssertionTestAttribute : Attribute
    {
        public readonly string Name;
        public readonly string Documentation;
        public AssertionTestAttribute(string name, string documentation)
        {
            Name = name;
            Documentation = documentation;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TestComponentAttribute : Attribute
    {
        public readonly string Name;
        public readonly Type Type;
        public readonly string Documentation;
        public TestComponentAttribute(string name, Type type, string documentation)
        {
            Name = name;
            Type = type;
            Documentation = documentation;
        }
    }

    /// <summary>Marks what is never null.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class NotNullAttribute : Attribute { }
}
