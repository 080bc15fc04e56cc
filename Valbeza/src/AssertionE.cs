namespace Valbeza
{
    /// <summary>What DevAssert found: Yes when the condition held.</summary>
    public enum AssertionE
    {
        No,
        Yes,
    }
}
