/*
 * Read-only view of a whole 3D plot region: its raw XML expressions, the per-plot models and axes,
 * the title, camera angles and zoom, the border, box, back planes, lighting and size. Its one
 * mutator, SetPlotsCollectionWithDefaultValues, takes a plot count for PlotsCollection and is
 * paired with a flag of its own.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows;

namespace Valbeza.PersistentDataObjects
{
  public interface IMathcad14Plot3DRegion
  {
    XmlNode Expressions { get; }

    IList<IMathcad14Plot3DModel> PlotsCollection { get; }

    IList<IMathcad14Plot3DAxis> Axes { get; }

    string Title { get; }
    Mathcad14Plot3DTittlePosition TitlePosition { get; }

    float Rotation { get; }
    float Tilt { get; }
    float Twist { get; }

    double Zoom { get; }

    Mathcad14Plot3DGeneralAxesStyle AxesStyle { get; }
    bool EqualScales { get; }

    bool ShowBorder { get; }
    Mathcad14RgbaColor BorderColor { get; }

    bool ShowBox { get; }
    Mathcad14RgbaColor BoxColor { get; }

    IList<IMathcad14Plot3DBackPlane> BackPlanes { get; }

    IMathcad14Plot3DLighting Lighting { get; }

    bool EnableFog { get; }
    bool Perspective { get; }

    short VerticalScale { get; }
    short ViewingDistance { get; }

    bool HighQualityPrinting { get; }

    /// <summary>
    /// Uses the WPF System.Windows.Size, with double width and height.
    /// </summary>
    Size Plot3DSize { get; }
    
    int EmbeddedRegionsCount { get; }

    void SetPlotsCollectionWithDefaultValues(int plotsAmount);
    bool DefaultValuePlotsInCollectionWasSet { get; }
  }
}
