namespace Valbeza
{
    public static class DoubleExtensions
    {
        /// <summary>True for a finite number (neither NaN nor infinite).</summary>
        public static bool IsValid(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
