/*
 * Holds an immutable triple of red, green and blue bytes, each 0 to 255, set only through the
 * constructor; a default instance has all channels zero.
 */
namespace Valbeza.PersistentDataObjects
{
    public struct Mathcad14RgbColor
    {
        private readonly byte _red;
        private readonly byte _green;
        private readonly byte _blue;

        public Mathcad14RgbColor(byte red, byte green, byte blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
        }

        public byte Red
        {
            get { return _red; }
        }

        public byte Green
        {
            get { return _green; }
        }

        public byte Blue
        {
            get { return _blue; }
        }
    }
}
