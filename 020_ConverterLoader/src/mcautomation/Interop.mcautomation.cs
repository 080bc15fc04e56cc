/*
 * Declares embedded COM interop types for the mcautomation type library: enums for save choices,
 * file formats and region kinds, and interfaces for a region collection, the application object
 * and a region. TypeIdentifier marks each one as a local copy that the runtime matches to the
 * library's type by the scope and identifier or GUID given, so no separate interop assembly is
 * needed.
 */
namespace mcautomation
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier("A86F3A06-7127-4E0F-BCAF-56D15FA57AC4", "mcautomation.MCSaveOption")]
    public enum MCSaveOption
    {
        mcPromptToSaveChanges = 1,
        mcSaveChanges = 0,
        mcDiscardChanges = 2,
    }

    [TypeIdentifier("A86F3A06-7127-4E0F-BCAF-56D15FA57AC4", "mcautomation.MCFileFormat")]
    public enum MCFileFormat
    {
        mcMCDX = 23,
        mcHtml = 3,
        mcMathML = 2,
        mcMcad2000 = 7,
        mcMcad2001 = 8,
        mcMcad2001i = 11,
        mcMcad11 = 0x11,
        mcMcad12 = 12,
        mcMcad6 = 4,
        mcMcad7 = 5,
        mcMcad8 = 6,
        mcMcadCurrentVersion = 9,
        mcPDF = 22,
        mcPromptUser = 1,
        mcRTF = 0x10,
        mcTemplate = 10,
        mcXMCD = 20,
        mcXMCD12 = 13,
        mcXMCD13 = 0x12,
        /// <summary>
        /// mcXMCD and mcXMCD14 share 20, and mcXMCDZ14 (0x15) shares 21 with mcXMCDZ, so converting
        /// either number back to a name yields only one member of each pair.
        /// </summary>
        mcXMCD14 = 20,
        mcXMCDZ13 = 0x13,
        mcXMCDZ14 = 0x15,
        mcXMCDZ12 = 14,
        mcXMCT = 15,
        mcXMCDZ = 21,
        mcDefaultFormat = 0
    }

    [TypeIdentifier, ComImport, Guid("0F8C6001-AE35-11D1-B19D-0060971E663A"), DefaultMember("Item")]
    public interface IMathcadRegions : IEnumerable
    {
        /// <summary>
        /// DispId 0 together with DefaultMember makes Item the default member, and it takes an
        /// optional VARIANT index.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Region Item([Optional, In, MarshalAs(UnmanagedType.Struct)] object index);

        [DispId(1)]
        int Count { get; }
    }

    [ComImport, Guid("80298DA1-2DE1-44CC-934E-A57A74052A77"), DefaultMember("Name"), TypeIdentifier]
    public interface IMathcadApplication2 : IMathcadApplication
    {
        // Properties
        [DispId(5)]
        Worksheets Worksheets { [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(13)]
        string Version { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Calling Quit without an argument sends mcPromptToSaveChanges (1) rather than
        /// mcDiscardChanges (2).
        /// </summary>
        [DispId(0x10)]
        void Quit([In] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        [DispId(0x11)]
        void CloseAll([In] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        [DispId(0x15)]
        int HWND { get; }
    }

    [Guid("4F0A45F7-50D6-4566-A6EF-5848690F81FC"), ComImport, TypeIdentifier]
    public interface IMathcadRegion3 : IMathcadRegion2, IMathcadRegion
    {
        // Properties
        MCRegionType Type { get; }

        // Methods
        [return: MarshalAs(UnmanagedType.BStr)]
        string ToString();
    }

    [TypeIdentifier("A86F3A06-7127-4E0F-BCAF-56D15FA57AC4", "mcautomation.MCRegionType")]
    public enum MCRegionType
    {
        /// <summary>
        /// The members take implicit values 0 to 5 in declaration order, from mcTextRegion = 0 to
        /// mcIncludeRegion = 5.
        /// </summary>
        mcTextRegion,
        mcMathRegion,
        mcBitmapRegion,
        mcMetafileRegion,
        mcOLERegion,
        mcIncludeRegion
    }
}
