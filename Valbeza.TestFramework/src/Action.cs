namespace Valbeza.TestFramework
{
    public enum ActionKind
    {
        Call,
        Assertion,
        Exception
    }

    /// <summary>
    /// One statement of a customer test as it ran: a plain call, or, once converted, an assertion
    /// with its values or the exception it raised.
    /// </summary>
    public class Action
    {
        public Action(string code)
        {
            Code = code;
            Passed = true;
        }

        public string Code { get; set; }
        public ActionKind Kind { get; set; }
        public string Expected { get; set; }
        public string Actual { get; set; }
        public string Message { get; set; }
        public bool Passed { get; set; }
    }
}
