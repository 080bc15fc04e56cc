/*
 * Names three coordinate systems: Cartesian, spherical and cylindrical.
 */
namespace Valbeza.PersistentDataObjects
{
    public enum CoordinateSystem
    {
        Cartesian,
        Spherical,
        Cylindrical
    }
}
