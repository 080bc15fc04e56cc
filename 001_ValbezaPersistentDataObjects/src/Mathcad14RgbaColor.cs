/*
 * Holds an immutable colour as an RGB triple plus an alpha byte; the constructor builds the inner
 * triple, and the channel getters read through it, so both types report the same channel values.
 */
namespace Valbeza.PersistentDataObjects
{
    public struct Mathcad14RgbaColor
    {
        private readonly Mathcad14RgbColor _rgb;
        private readonly byte _alpha;

        public Mathcad14RgbaColor(byte red, byte green, byte blue, byte alpha)
        {
            _rgb = new Mathcad14RgbColor(red, green, blue);
            _alpha = alpha;
        }

        public byte Red
        {
            get { return _rgb.Red; }
        }

        public byte Green
        {
            get { return _rgb.Green; }
        }

        public byte Blue
        {
            get { return _rgb.Blue; }
        }

        public byte Alpha
        {
            get { return _alpha; }
        }
    }
}
