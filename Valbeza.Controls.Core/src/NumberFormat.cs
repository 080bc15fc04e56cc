namespace Valbeza.Controls.Core
{
    /// <summary>Number format constants, listed to the test scripts by FeLines; no part names one yet.</summary>
    public static class NumberFormat
    {
    }
}
