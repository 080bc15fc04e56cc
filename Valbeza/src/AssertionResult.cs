namespace Valbeza
{
    /// <summary>Whether an assertion held, for callers that go on only when it did.</summary>
    public struct AssertionResult
    {
        public AssertionResult(bool passed)
        {
            Passed = passed;
        }

        public bool Passed { get; private set; }

        public bool Failed { get { return !Passed; } }

        public static implicit operator AssertionE(AssertionResult result)
        {
            return result.Passed ? AssertionE.Yes : AssertionE.No;
        }
    }
}
