/*
 * Three sizing modes with the fixed values 0, 1 and 2.
 */
namespace Spirit.Controls
{
    public enum SizeType
    {
        FullSize = 0,
        Adjustable = 1,
        Stretch = 2,
    }
}
