namespace Valbeza.TestFramework
{
    /// <summary>
    /// Where a customer test stands. NoExpected: the test has no expected files yet, so its
    /// comparisons write them instead of checking against them.
    /// </summary>
    public enum Status
    {
        Passed,
        Failed,
        Aborted,
        NoExpected
    }
}
