/*
 * Holds the GUID strings and attribute-name strings for this assembly's COM-visible types and the
 * markup it writes. The class is internal and every member is a const string, so the compiler
 * copies each value into the code that uses it, and a changed value takes effect only after that
 * code is rebuilt. Several of these values also appear as literals in the Guid attributes of the
 * interfaces and enum in McdxConverter.cs. Those literals are not linked to these constants by the
 * compiler, so the two copies must be kept equal by hand.
 */
namespace MCDXConverter
{
  /// <summary>
  /// Static and internal, so nothing outside this assembly can read these values. Every lookup
  /// resolves at compile time because each value is a const string.
  /// </summary>
  internal static class Constants
  {
    #region Interface GUIDs

    /// <summary>
    /// Each value in this region equals the Guid attribute of an interface in McdxConverter.cs. For
    /// example, GuidIMcdxConverter matches IMcdxConverter, and GuidIImpotWizard matches
    /// IImportWizard. Editing one side without the other leaves the exported interface ID out of
    /// step with this constant.
    /// </summary>
    public const string GuidIMcdxConverter = "AC1D15B4-989B-463d-8710-130209BE6785";
    public const string GuidIRegion = "A5DE619E-DB62-492f-AD64-99BA0A0BCE49";
    public const string GuidIMathRegion = "AD650CE2-41AB-4d5e-ABB7-8AA00454E695";
    public const string GuidIPlot2DRegion = "A6080D61-3A78-48ac-A869-65AD14A9471F";
    public const string GuidIPlot2DAxis = "A22FD514-3BDC-463e-B282-9D29D6AEB9AF";
    public const string GuidIPlot2DTrace = "ABE88068-5EE3-4181-B934-4D1C102C938E";
    public const string GuidINumberFormat = "A42E4B90-2294-48bc-802D-42ACA2709E9E";
    public const string GuidIPictureRegion = "AEFE45C1-B775-4b9b-B084-2D63F7DC48F1";
    public const string GuidITextRegion = "AB5B7744-941D-492a-B8D9-00D99A783257";
    public const string GuidIEmbeddedRegions = "A25FBC9D-625B-4d43-929A-2DB87618810B";
    public const string GuidIPageBreakRegion = "A9F6DC8A-8EAC-487f-B299-AC3C82C65528";
    public const string GuidIIncludeRegion = "A008C2E1-B82F-4a84-97A8-075E7B28F97D";
    public const string GuidIAreaRegion = "A98DE76A-2B81-40f8-8B38-8DC4C836A8C3";
    public const string GuidIPlot3DRegion = "A17D3C3B-620A-40f2-BCFB-2324F1466DFA";
    public const string GuidIPlot3DModel = "A103CD48-C0C1-4691-B7A5-6430071C8877";
    public const string GuidIPlot3DAxis = "A214EED6-58AA-44c5-A51A-A18436852EE6";
    public const string GuidIPictureOperator = "A9BDC03C-3D22-41ec-A8EF-F8791053590C";
    public const string GuidIInputTable = "AB003663-3EA6-4bb7-A03A-EBF3F2780A7F";
    public const string GuidIFileInput = "A6CFC2BF-E1DA-4430-9BC5-2F18280A3994";
    public const string GuidIImpotWizard = "A22B9ED1-962C-468f-BF7C-E39498C8409C";
    public const string GuidIFileOutput = "A1DEB12D-EAA5-4011-BD95-845264F86E57";
    public const string GuidIOleObject = "AD0904CD-E532-4df5-8E53-C1E21029BE6C";
    public const string GuidIUnsupportedComponent = "A9F36D47-DC83-4ed9-93C4-A343A96C4CB3";
    /// <summary>
    /// Some entries use upper-case hex digits and others use lower-case. Guid parsing ignores case,
    /// so both spellings name the same value, and comparing these as plain strings would not.
    /// </summary>
    public const string GuidIRegion2 = "AEF9634D-9D69-4E4C-B69C-BAC4EA7C1AED";
    public const string GuidIExcelComponent = "A57AE5D6-8F11-4d63-A57C-C3FEEAEF0ECF";
    /// <summary>
    /// This is the value on the IOleObjectRegion2 attribute, even though the constant's name
    /// differs from the interface's.
    /// </summary>
    public const string GuidIOleObject2 = "A9F9312A-8B0B-495C-A2ED-9C42DBB52E30";
    public const string GuidIPlot3DRegion2 = "A679B87F-2EE0-4822-BE64-CD00124943B0";
    public const string GuidIPlot3DModel2 = "A78425B5-C376-449D-A6D9-807915D467A0";
    public const string GuidIPlot3DBackPlane = "A160C4E8-D216-48CC-A847-D6270C591468";
    public const string GuidIPlot3DBackPlaneGrid = "A710DD8A-617D-4410-83C7-68A2F2A1E734";
    public const string GuidIPlot3DLighting = "A06A8B2E-F385-42D7-91B9-4B3583D24B7F";
    public const string GuidIPlot3DLight = "A5F5974C-97D0-456B-958D-EC4D13C81B68";

    #endregion

    #region Class GUIDs

    /// <summary>
    /// These must stay distinct from every interface GUID above, because COM keys class IDs and
    /// interface IDs in separate registrations, and a shared value would make one identity shadow
    /// the other.
    /// </summary>
    public const string GuidCMcdxConverter = "AC2BE91D-4115-4e96-9E2C-62F03E66CC5A";
    public const string GuidMathRegion = "AEB8684E-52B8-40db-ABB2-8E0B9861DA3C";
    public const string GuidPlot2DRegion = "AFD99F54-E736-48d9-AFD2-EF034D88DB79";
    public const string GuidPlot2DAxis = "A3BD6E15-922D-4ebe-887D-15AE069B9D06";
    public const string GuidPlot2DTrace = "A483CA3A-CB2E-4afe-BBD0-9939FCC4F72B";
    public const string GuidNumberFormat = "AABBB0FB-B8FE-4eca-B63D-9102A1AF4C59";
    public const string GuidPictureRegion = "A1471ABF-452B-4aac-A7A5-CB11FDAD6E2B";
    public const string GuidTextRegion = "AE0AC7D8-3F3F-4a35-8C91-AA93030157BA";
    public const string GuidEmbeddedRegions = "A2824831-C487-4a09-9D3B-7F22F702E8F5";
    public const string GuidPageBreakRegion = "AA8CF64A-2F1E-415a-9F25-4F8E6E93061C";
    public const string GuidIncludeRegion = "A5FA8913-A4D4-4bf5-AFA6-701AA3437A66";
    public const string GuidAreaRegion = "A54FD647-7F61-4cd5-B0B0-313192B0E5F6";
    public const string GuidPlot3DRegion = "A715DC6B-3BBC-41bc-97E3-68EDCD018D49";
    public const string GuidPlot3DModel = "A87A1349-84BD-44e8-85D5-F26C1B8D8C9E";
    public const string GuidPlot3DAxis = "AD684030-8840-4a28-B996-1BF2B9B3CAE8";
    public const string GuidPictureOperator = "A350342A-DC45-4c21-ACAE-CDBF0A04FC29";
    public const string GuidInputTable = "ADE85EC3-AEB3-4173-9412-289E33F0AF7B";
    public const string GuidFileInput = "A75F3DE4-AB0B-41cf-A2DA-BF2C82EA5950";
    public const string GuidImpotWizard = "AEA73F38-EF55-45d7-B0E3-2244BEC48AD6";
    public const string GuidFileOutput = "A28CE835-43DF-48a5-95D7-F32FF54C7B18";
    public const string GuidOleObject = "A804CFC4-B6FE-4bac-B6E1-079469CD3EF9";
    public const string GuidUnsupportedComponent = "A9CDE947-2CAF-4bb3-AFB1-8BF38F6698B4";
    public const string GuidExcelComponent = "A2228107-6878-42cf-81E2-C71F593C4518";
    public const string GuidPlot3DBackPlane = "A45A8E3F-FC52-4013-9C54-E724E8091731";
    public const string GuidPlot3DBackPlaneGrid = "A6410471-91BB-4258-A43E-E3276F865662";
    public const string GuidPlot3DLighting = "A87A2F1F-DA09-488C-8D8C-66CB59C3F81C";
    public const string GuidPlot3DLight = "A3E7B50B-CC49-43E8-9590-414A66449AE2";

    #endregion

    #region Enum GUIDs

    /// <summary>
    /// GuidDrawAspect equals the Guid attribute on the DrawAspect enum in McdxConverter.cs.
    /// </summary>
    public const string GuidRegionType = "A39E62D8-8812-45d7-81A4-B5BCE440FC21";
    public const string GuidAxisType = "A943145D-E9D5-47ca-9CAE-DC323536AB41";
    public const string GuidImageType = "A5772961-EFCB-4242-A677-900F2E8124DB";
    public const string GuidShowLegend = "AA991853-37CA-448b-AA62-7AF63E3A4B25";
    public const string GuidShowTitle = "A463342F-A952-4366-BEE5-EA94B0F890CE";
    public const string GuidNumberFormatNotation = "ACDDE9E4-4BF1-40f4-869F-01191B449D61";
    public const string GuidDrawAspect = "AB8FCA92-721D-4592-890A-77E728FE8B7E";
    public const string GuidBackPlaneType = "AC7D0F04-E76C-4176-94BC-1F48A06CA32B";

    #endregion

    #region Base class GUIDs

    public const string GuidBaseRegion = "A04ADDB6-BCB9-4fa2-BB5F-377C7A45BD19";
    public const string GuidFileIOBaseRegion = "A0C37BE5-571B-4a95-B763-A06DD72037AB";

    #endregion

    #region Attribute names

    /// <summary>
    /// These lower-case, hyphenated names are spelled exactly as they must appear in output. Any
    /// change alters every element written with them, not just one call site.
    /// </summary>
    public const string AttAlignYName = "align-y";
    public const string AttLeftName = "left";
    public const string AttTopName = "top";
    public const string AttWidth = "width";
    public const string AttHeight = "height";
    public const string AttDisplayWidth = "display-width";
    public const string AttDisplayHeight = "display-height";
    public const string AttPicture = "picture";
    public const string AttLink = "link";
    public const string AttHref = "href";
    public const string AttArea = "area";
    public const string AttName = "name";
    public const string AttIsLocked = "is-locked";
    public const string AttIsCollapsed = "is-collapsed";
    public const string AttRegionID = "region-id";

    #endregion
  }
}
