// Stand-in for the old desktop program that 020's loader drives through its automation interface
// (mcautomation), whose members the loader calls by name. It is no worksheet program: it reads XML
// worksheets only (a binary .mcd is refused), reports no regions, and draws nothing. SaveAs to the
// new format does the program's part of the conversion through 037's CMcdxConverter: the worksheet's
// settings (no header or footer images), each region by the kind of its content, one it refuses as an
// image, then CreateMcdxFile writes the package. Its image of a picture or a refused region is a blank
// of the region's size. The loader creates it by the name in its ConverterHost setting:
// "AutomationHost.Application, AutomationHost".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Xml;
using MCDXConverter;

namespace AutomationHost
{
    public class Application
    {
        private const int McMcdx = 23;

        private static readonly Dictionary<string, RegionType> Kinds = new Dictionary<string, RegionType>
        {
            { "math", RegionType.MathRegion }, { "text", RegionType.TextRegion }, { "pageBreak", RegionType.PageBreakRegion },
            { "picture", RegionType.PictureRegion }, { "area", RegionType.AreaRegion }, { "include", RegionType.IncludeRegion },
            { "plot", RegionType.Plot2DRegion },
        };

        private readonly List<Worksheet> _open = new List<Worksheet>();

        public Application Worksheets { get { return this; } }

        public Worksheet Open(string FileName)
        {
            var worksheet = new Worksheet(this, FileName, Read(FileName));
            lock (_open) _open.Add(worksheet);
            return worksheet;
        }

        public void CloseAll(object SaveOption)
        {
            lock (_open) _open.Clear();
        }

        public void Quit(object SaveOption)
        {
            CloseAll(SaveOption);
        }

        /// <summary>The worksheet's XML, gzipped or not; anything else is a binary worksheet.</summary>
        private static XmlDocument Read(string fileName)
        {
            byte[] content = File.ReadAllBytes(fileName);
            Stream stream = new MemoryStream(content);
            if (content.Length > 1 && content[0] == 0x1F && content[1] == 0x8B) stream = new GZipStream(stream, CompressionMode.Decompress);
            var document = new XmlDocument();
            try
            {
                document.Load(stream);
            }
            catch (Exception e) when (e is XmlException || e is InvalidDataException)
            {
                throw new NotSupportedException(fileName + " is not an XML worksheet: a binary worksheet is read by the desktop program only.", e);
            }
            return document;
        }

        public class Worksheet
        {
            private readonly Application _application;
            private readonly string _fileName;
            private readonly XmlDocument _document;

            public Worksheet(Application application, string fileName, XmlDocument document)
            {
                _application = application;
                _fileName = fileName;
                _document = document;
            }

            public object[] Regions { get { return new object[0]; } }

            public void SaveAs(string FileName, object Format)
            {
                lock (_application._open)
                {
                    if (!_application._open.Contains(this)) throw new InvalidOperationException("The worksheet is closed.");
                }
                if (Convert.ToInt32(Format) != McMcdx) throw new NotSupportedException("The stand-in saves in the new format only.");
                var images = new List<string>();
                try
                {
                    IMcdxConverter converter = new CMcdxConverter();
                    var settings = _document.GetElementsByTagName("settings", _document.DocumentElement.NamespaceURI)[0];
                    if (settings != null) converter.AddSettings(settings.OuterXml, null);
                    foreach (XmlElement region in _document.GetElementsByTagName("region", _document.DocumentElement.NamespaceURI))
                        AddRegion(converter, region, images);
                    converter.CreateMcdxFile(FileName, _fileName);
                }
                finally
                {
                    images.ForEach(File.Delete);
                }
            }

            private static void AddRegion(IMcdxConverter converter, XmlElement region, List<string> images)
            {
                var content = region.SelectSingleNode("*") as XmlElement;
                RegionType kind;
                if (content == null || !Kinds.TryGetValue(content.LocalName, out kind)) kind = RegionType.UnsupportedComponent;
                IRegion converted = converter.CreateRegion(kind, region.OuterXml);
                var area = converted as IAreaRegion;
                if (area != null)
                    foreach (XmlElement inner in region.GetElementsByTagName("region", region.NamespaceURI))
                        area.AddIncludedRegionID(uint.Parse(inner.GetAttribute("region-id")));
                var picture = converted as IPictureRegion;
                if (picture != null) picture.AddPicture(Image(region, images), ImageType.PNG, 100);
                if (!converter.AddRegion(converted) && !converter.AddRegionAsImage(converted, Image(region, images)))
                    throw new InvalidOperationException("Region " + region.GetAttribute("region-id") + " (" + kind + ") could not be converted, nor added as an image.");
            }

            /// <summary>What the stand-in draws of a region: a blank PNG of its size.</summary>
            private static string Image(XmlElement region, List<string> images)
            {
                string image = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
                images.Add(image);
                using (var bitmap = new Bitmap(Size(region, "width"), Size(region, "height")))
                    bitmap.Save(image, ImageFormat.Png);
                return image;
            }

            private static int Size(XmlElement region, string name)
            {
                double size;
                return double.TryParse(region.GetAttribute(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out size) && size >= 1 ? (int)size : 1;
            }

            public void Close(object SaveOption)
            {
                lock (_application._open) _application._open.Remove(this);
            }
        }
    }
}
