using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using MCDXSerializer;
using Valbeza.Controls;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;
using Valbeza.Controls.Core;

namespace MCDXConverter
{
  /// <summary>
  /// The converter the old desktop program creates: it takes the worksheet's settings and regions,
  /// builds the new format's objects through the creators of Valbeza.PersistentDataObjects and
  /// writes the package through EngineeringDocument.SavePackage.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid(Constants.GuidCMcdxConverter)]
  public class CMcdxConverter : IMcdxConverter
  {
    private readonly List<worksheetRegionType> _regions = new List<worksheetRegionType>();
    private readonly List<AreaRegion> _areas = new List<AreaRegion>();
    private presentation _presentation = new presentation();
    private calculation _calculation = new calculation();
    private List<headerFooterRegionType> _headerRegions, _footerRegions;

    internal DataObjectHelper Helper { get; } = new DataObjectHelper();

    /// <summary>Images of the regions embedded in other regions, by region-id.</summary>
    internal Dictionary<uint, string> EmbeddedRegionImages { get; } = new Dictionary<uint, string>();

    /// <summary>Images of the regions added as images, by region-id (solve blocks keep them).</summary>
    private readonly Dictionary<uint, string> _regionImages = new Dictionary<uint, string>();

    /// <summary>
    /// settings is the worksheet's settings XML; paths are the images of the headers and footers,
    /// in the order of Mathcad14HeaderFooterType (an empty entry: none).
    /// </summary>
    public void AddSettings(string settings, string[] paths)
    {
      var imagePaths = new Dictionary<Mathcad14HeaderFooterType, string>();
      for (int i = 0; paths != null && i < paths.Length; i++)
        if (!string.IsNullOrEmpty(paths[i]))
          imagePaths[(Mathcad14HeaderFooterType)i] = paths[i];
      DocumentSettingsDataObjectCreator.ReadDocumentSettings(XmlWorksheetData.XmlElementFromString(settings), Helper, imagePaths,
        out _presentation, out _calculation, out _headerRegions, out _footerRegions);
    }

    /// <summary>Null for a kind the converter does not know; AddRegion refuses it.</summary>
    public IRegion CreateRegion(RegionType regionType, string regionData)
    {
      switch (regionType)
      {
        case RegionType.MathRegion: return new MathRegion(regionData);
        case RegionType.Plot2DRegion: return new Plot2DRegion(regionData);
        case RegionType.PictureRegion: return new PictureRegion(regionData);
        case RegionType.TextRegion: return new TextRegion(regionData);
        case RegionType.PageBreakRegion: return new PageBreakRegion(regionData);
        case RegionType.IncludeRegion: return new IncludeRegion(regionData);
        case RegionType.AreaRegion: return new AreaRegion(regionData);
        case RegionType.Plot3DRegion: return new Plot3DRegion(regionData);
        case RegionType.PictureOperator: return new PictureOperator(regionData);
        case RegionType.InputTable: return new InputTable(regionData);
        case RegionType.FileInput: return new FileInput(regionData);
        case RegionType.ImportWizard: return new ImportWizard(regionData);
        case RegionType.FileOutput: return new FileOutput(regionData);
        case RegionType.OleObject: return new OleObject(regionData);
        case RegionType.UnsupportedComponent: return new UnsupportedComponent(regionData);
        case RegionType.ExcelComponent: return new ExcelComponent(regionData);
        default: return null;
      }
    }

    public IEmbeddedRegions CreateEmbeddedRegions(uint ownerRegionID)
    {
      return new EmbeddedRegions(ownerRegionID, EmbeddedRegionImages);
    }

    /// <summary>
    /// False when the region cannot be converted (no region, a kind the new format lacks, or a
    /// conversion loss): the caller then adds it by AddRegionAsImage.
    /// </summary>
    public bool AddRegion(IRegion region)
    {
      var baseRegion = region as BaseRegion;
      if (baseRegion == null) return false;
      try
      {
        var area = baseRegion as AreaRegion;
        if (area != null)
          _areas.Add(area);
        else
          _regions.Add(baseRegion.CreateDataObject(this));
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public bool AddRegionAsImage(IRegion region, string imagePath)
    {
      var baseRegion = region as BaseRegion;
      if (baseRegion == null || string.IsNullOrEmpty(imagePath)) return false;
      try
      {
        worksheetRegionType image = baseRegion.CreateWorksheetRegion();
        image.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(imagePath);
        _regionImages[baseRegion.RegionID] = imagePath;
        _regions.Add(image);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public void CreateMcdxFile(string newFileName, string oldFileName)
    {
      List<worksheetRegionType> regions = _regions.OrderBy(r => r.top).ThenBy(r => r.left).ToList();
      foreach (AreaRegion area in _areas)
        area.MoveIntoArea(regions);
      SolveBlockTypeDataObjectsCreator.ConvertSolveBlocks(regions, PageLayoutConstants.GetHFGridCellSize(Helper.PageSize), _regionImages);

      var document = new ConvertedDocument
      {
        CalculationSettings = _calculation,
        PresentationSettings = _presentation,
        Regions = regions,
        HeaderRegions = _headerRegions,
        FooterRegions = _footerRegions
      };
      if (!new EngineeringDocument(document).SavePackage(newFileName, oldFileName))
        throw new COMException("The package " + newFileName + " could not be written.");
    }
  }
}
