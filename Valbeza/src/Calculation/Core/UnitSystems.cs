namespace Valbeza.Calculation.Core
{
    /// <summary>The unit systems a worksheet calculates and shows results in.</summary>
    public enum UnitSystems
    {
        SI,
        USCS,
        CGS,
    }
}
