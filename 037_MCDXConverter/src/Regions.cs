using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;

namespace MCDXConverter
{
  /// <summary>
  /// A region that CreateRegion built from the old worksheet's region XML: it keeps the XML, and
  /// on AddRegion builds the new format's region with the content its kind makes.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidBaseRegion)]
  public abstract class BaseRegion : IRegion2
  {
    protected BaseRegion(RegionType type, string regionData)
    {
      Type = type;
      RegionData = string.IsNullOrEmpty(regionData) ? null : XmlWorksheetData.XmlElementFromString(regionData);
    }

    public RegionType Type { get; }

    public uint RegionID
    {
      get { string id = Attribute(Constants.AttRegionID); return id == null ? 0 : uint.Parse(id, CultureInfo.InvariantCulture); }
    }

    internal XmlElement RegionData { get; }

    /// <summary>The attribute of the region element, or else of its content element; null if neither has it.</summary>
    internal string Attribute(string name)
    {
      if (RegionData == null) return null;
      if (RegionData.HasAttribute(name)) return RegionData.GetAttribute(name);
      XmlElement content = RegionData.ChildNodes.OfType<XmlElement>().FirstOrDefault();
      return content != null && content.HasAttribute(name) ? content.GetAttribute(name) : null;
    }

    internal double Number(string name)
    {
      string value = Attribute(name);
      return value == null ? 0 : XmlConvert.ToDouble(value);
    }

    internal bool Flag(string name)
    {
      string value = Attribute(name);
      return value != null && XmlConvert.ToBoolean(value);
    }

    /// <summary>The region element of the region's content child named localName.</summary>
    internal XmlElement Content(string localName)
    {
      return RegionData?.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == localName);
    }

    /// <summary>The new region with the old one's id, place and size, and no content yet.</summary>
    internal worksheetRegionType CreateWorksheetRegion()
    {
      return new worksheetRegionType
      {
        regionid = RegionID.ToString(CultureInfo.InvariantCulture),
        left = Number(Constants.AttLeftName),
        top = Number(Constants.AttTopName),
        width = Number(Constants.AttWidth),
        height = Number(Constants.AttHeight)
      };
    }

    internal worksheetRegionType CreateDataObject(CMcdxConverter converter)
    {
      worksheetRegionType region = CreateWorksheetRegion();
      region.Item = CreateContent(region, converter);
      return region;
    }

    /// <summary>The content of the new region (math, text, plot...); throws where it cannot be made.</summary>
    internal abstract object CreateContent(worksheetRegionType region, CMcdxConverter converter);

    internal static XmlElement ToXml(string xml)
    {
      return string.IsNullOrEmpty(xml) ? null : XmlWorksheetData.XmlElementFromString(xml);
    }

    /// <summary>For the kinds that the new format has no region for: AddRegion refuses them.</summary>
    internal static MC14ConversionLossException NoRegionKind(RegionType type)
    {
      return new MC14ConversionLossException(new[] { type + " has no region kind in the new format" });
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidMathRegion)]
  public class MathRegion : BaseRegion, IMathRegion
  {
    public MathRegion(string regionData) : this(RegionType.MathRegion, regionData) { }

    protected MathRegion(RegionType type, string regionData) : base(type, regionData) { }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return MathTypeCreator.CreateFromMathXml(Content("math"), region, converter.Helper, RegionData);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPictureOperator)]
  public class PictureOperator : MathRegion, IPictureOperator
  {
    public PictureOperator(string regionData) : base(RegionType.PictureOperator, regionData) { }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidTextRegion)]
  public class TextRegion : BaseRegion, ITextRegion
  {
    private int[] _lines = new int[0];

    public TextRegion(string regionData) : base(RegionType.TextRegion, regionData) { }

    public void SetLines(int[] lines)
    {
      _lines = lines ?? new int[0];
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return TextTypeDataObjectsCreator.CreateTextDataObjectFromMC14Xml(RegionData, converter.EmbeddedRegionImages, converter.Helper, _lines);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPageBreakRegion)]
  public class PageBreakRegion : BaseRegion, IPageBreakRegion
  {
    public PageBreakRegion(string regionData) : base(RegionType.PageBreakRegion, regionData) { }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return PageBreakTypeDataObjectsCreator.Create();
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidIncludeRegion)]
  public class IncludeRegion : BaseRegion, IIncludeRegion
  {
    public IncludeRegion(string regionData) : base(RegionType.IncludeRegion, regionData) { }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return IncludeWorksheetTypeDataObjectsCreator.CreateMC14IncludeWorksheetDataObject(Attribute(Constants.AttHref));
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidPictureRegion)]
  public class PictureRegion : BaseRegion, IPictureRegion
  {
    private pictureType _picture;

    public PictureRegion(string regionData) : base(RegionType.PictureRegion, regionData) { }

    public void AddPicture(string imagePath, ImageType imageType, int imageQuality)
    {
      _picture = imageType == ImageType.JPG
        ? PictureTypeDataObjectsCreator.CreateJPGPictureDataObject(imagePath, imageQuality)
        : PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(imagePath);
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      // The picture is shown at its display size where the old region gives one.
      if (Attribute(Constants.AttDisplayWidth) != null) region.width = Number(Constants.AttDisplayWidth);
      if (Attribute(Constants.AttDisplayHeight) != null) region.height = Number(Constants.AttDisplayHeight);
      return _picture;
    }
  }

  /// <summary>
  /// An area: the regions it holds are named by AddIncludedRegionID and moved into it when the
  /// package is written, once every region is in.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidAreaRegion)]
  public class AreaRegion : BaseRegion, IAreaRegion
  {
    private readonly List<uint> _includedRegionIDs = new List<uint>();

    public AreaRegion(string regionData) : base(RegionType.AreaRegion, regionData) { }

    public void AddIncludedRegionID(uint regionID)
    {
      _includedRegionIDs.Add(regionID);
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      throw NoRegionKind(Type);
    }

    /// <summary>Puts the area's regions into a new area region, which takes the place of the first of them.</summary>
    internal void MoveIntoArea(List<worksheetRegionType> regions)
    {
      var ids = new HashSet<string>(_includedRegionIDs.Select(id => id.ToString(CultureInfo.InvariantCulture)));
      List<worksheetRegionType> inArea = regions.Where(r => ids.Contains(r.regionid)).ToList();
      int index = inArea.Count == 0 ? regions.Count(r => r.top < Number(Constants.AttTopName)) : regions.IndexOf(inArea[0]);
      regions.RemoveAll(inArea.Contains);

      AreaTypeCreator.CreateAreaFromRegionsList(Attribute(Constants.AttName), inArea, Number(Constants.AttTopName), Number(Constants.AttHeight),
        Flag(Constants.AttIsLocked), Flag(Constants.AttIsCollapsed));
      inArea[0].regionid = RegionID.ToString(CultureInfo.InvariantCulture);
      regions.InsertRange(index, inArea);
    }
  }

  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidEmbeddedRegions)]
  public class EmbeddedRegions : IEmbeddedRegions
  {
    private readonly IDictionary<uint, string> _images;

    internal EmbeddedRegions(uint ownerRegionID, IDictionary<uint, string> images)
    {
      OwnerRegionID = ownerRegionID;
      _images = images;
    }

    public uint OwnerRegionID { get; }

    public void AddEmbeddedRegion(uint regionID, string imagePath)
    {
      _images[regionID] = imagePath;
    }
  }

  /// <summary>A component the new format has no region for; the caller adds it by AddRegionAsImage.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidUnsupportedComponent)]
  public class UnsupportedComponent : BaseRegion, IUnsupportedComponent
  {
    public UnsupportedComponent(string regionData) : base(RegionType.UnsupportedComponent, regionData) { }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      throw NoRegionKind(Type);
    }
  }
}

namespace MCDXConverter
{
  /// <summary>An input table: its values become the matrix its output expression is defined as.</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidInputTable)]
  public class InputTable : BaseRegion, IInputTable
  {
    private XmlElement _expression;
    private matrix _matrix = new matrix { Items = new string[0] };

    public InputTable(string regionData) : base(RegionType.InputTable, regionData) { }

    /// <summary>rsArray holds the real parts (rows by columns, or one column), iArray the imaginary ones.</summary>
    public void SetData(string expression, object rsArray, object iArray)
    {
      _expression = ToXml(expression);
      var real = (System.Array)rsArray;
      var imaginary = iArray as System.Array;
      if (imaginary != null && imaginary.Cast<object>().Any(v => System.Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0))
        throw new MC14ConversionLossException(new[] { "complex values in an input table" });
      int rows = real.GetLength(0), cols = real.Rank == 2 ? real.GetLength(1) : 1;
      var items = new List<string>();
      for (int c = 0; c < cols; c++)
        for (int r = 0; r < rows; r++)
          items.Add(XmlConvert.ToString(System.Convert.ToDouble(real.Rank == 2 ? real.GetValue(r, c) : real.GetValue(r), CultureInfo.InvariantCulture)));
      _matrix = new matrix { rows = rows, cols = cols, Items = items.ToArray() };
    }

    internal override object CreateContent(worksheetRegionType region, CMcdxConverter converter)
    {
      return MathTypeCreator.CreateMathFromInputTable(_expression, _matrix, RegionData, converter.Helper);
    }
  }
}
