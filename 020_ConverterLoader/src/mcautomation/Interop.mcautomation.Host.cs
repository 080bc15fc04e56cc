namespace mcautomation
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // The automation types that Interop.mcautomation.cs builds on. The registered type library was
    // not at hand, so their members are not declared and the Guids are this project's own;
    // XmcdToMcdxConverter reaches the program's members by name (late binding), as IDispatch does.

    [ComImport, Guid("3C1B6E52-0D7A-4E43-9D1E-6A0F4B1C2A01"), TypeIdentifier]
    public interface IMathcadApplication
    {
    }

    [ComImport, Guid("3C1B6E52-0D7A-4E43-9D1E-6A0F4B1C2A02"), TypeIdentifier]
    public interface Worksheets
    {
    }

    [ComImport, Guid("3C1B6E52-0D7A-4E43-9D1E-6A0F4B1C2A04"), TypeIdentifier]
    public interface IMathcadRegion
    {
    }

    [ComImport, Guid("3C1B6E52-0D7A-4E43-9D1E-6A0F4B1C2A05"), TypeIdentifier]
    public interface IMathcadRegion2 : IMathcadRegion
    {
    }

    [ComImport, Guid("3C1B6E52-0D7A-4E43-9D1E-6A0F4B1C2A06"), TypeIdentifier]
    public interface Region : IMathcadRegion3
    {
    }
}
