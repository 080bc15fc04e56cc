namespace Valbeza
{
    /// <summary>What DevAssert found: Yes (Passed) when the condition held.</summary>
    public enum AssertionE
    {
        No,
        Yes,
        Failed = No,
        Passed = Yes,
    }
}
