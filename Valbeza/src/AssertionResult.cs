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
    }
}
