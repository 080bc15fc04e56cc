/*
 * Three margin kinds whose underlying values are 0, 1 and 2.
 */
namespace Valbeza.Controls.Core
{
    public enum PageMarginType { Type1, Type2, Type3 }
}
