namespace Valbeza.Controls.Core
{
    public static class FontConstants
    {
        /// <summary>The smallest font size of math, in points.</summary>
        public const double MinimumFontSizeInPoints = 6;
    }
}
