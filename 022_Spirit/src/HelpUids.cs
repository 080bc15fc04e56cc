/*
 * Holds constant help identifier strings for the ribbon's toggle input and output region tooltips.
 */
namespace Spirit
{
    public static class HelpUids
    {
        public const string ToggleInputRegionHelpUId = "Ribbon.Tab.Document.MCAD.ToggleInputRegion.Tooltip";
        public const string ToggleOutputRegionHelpUId = "Ribbon.Tab.Document.MCAD.ToggleOutputRegion.Tooltip";
    }
}
