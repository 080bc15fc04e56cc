/*
 * Writes a converted worksheet out as a package file. SavePackage builds the package in a
 * temporary file. It adds the core metadata part and serializes the main, header and footer region
 * sections through McdxSerializer. It then writes the metadata, embeds a copy of the source
 * worksheet, and writes the application, calculation, presentation and result parts before copying
 * the file to the target name. McdxConvertorSerializationStrategy hands the serializer the region
 * list it was built with. Exceptions thrown while saving are caught and reported as a false
 * return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using ProductInfo;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Serialization;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls
{
    public class EngineeringDocument
    {
        /// <summary>
        /// Created lazily by the MetadataModel property on first access; SavePackage serializes it
        /// into the core metadata part.
        /// </summary>
        private Core.Serialization.IMetadataModel _metadataModel;
        /// <summary>
        /// Holds the struct given to the constructor; its region lists feed the three sections, and
        /// its settings feed the calculation and presentation parts.
        /// </summary>
        private MCDXSerializer.ConvertedDocument _convertedDocument;
        private Core.Serialization.IMetadataModel MetadataModel => _metadataModel ?? (_metadataModel = new MetadataModel());
        /// <summary>
        /// Each access returns the shared PackageOperationsProvider.Instance, so every part
        /// operation in this class goes through that one provider.
        /// </summary>
        public IPackageOperationsProvider PackageOpsProvider => PackageOperationsProvider.Instance;

        public EngineeringDocument(MCDXSerializer.ConvertedDocument convertedDocument)
        {
            _convertedDocument = convertedDocument;
        }

        /// <summary>
        /// Returns true only when the package was built and copied to newFileName; oldFileName is
        /// used only to embed the original worksheet, and that step is skipped if the file does not
        /// exist.
        /// </summary>
        public bool SavePackage(string newFileName, string oldFileName)
        {
            try
            {
                var output = false;
                // The package is assembled in a fresh temporary file, so newFileName is touched
                // only by the final copy, which runs after the package has been disposed.
                var tempFilename = Path.GetTempFileName();
                using (Package package = PackageOpsProvider.GetPackageForWrite(tempFilename))
                {
                    // The core part is created before the sections, but its content is written
                    // only after SerializeWorkshet has run.
                    var corePart = PackageOpsProvider.AddCoreMetadataPartToPackage(package);

                    var helper = new SerializationHelper();
                    // One helper is shared by the three section serializers and the application
                    // properties part, and it is initialized with the converter product name.
                    helper.InitializeForWrite(Constants.ConverterProductName);

                    SerializeWorkshet(package, helper);

                    using (Stream s = corePart.GetStream(FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(s))
                        new SpiritMetadataSerializer().Serialize(MetadataModel, sw);

                    AddOriginalWorskheetInPackage(oldFileName, package);

                    PackageSerializable.GetApplicationPropertiesSerializer(PackageOpsProvider, helper).Write(package);
                    PackageSerializable.GetCalculationSettingsSerializable(PackageOpsProvider, _convertedDocument.CalculationSettings).Write(package);
                    PackageSerializable.GetPresentationSettingsSerializable(PackageOpsProvider, _convertedDocument.PresentationSettings).Write(package);

                    new ResultDataSerializer(PackageOpsProvider).Write(package, true);
                }
                // Runs after the using block has closed the package. If the copy succeeds but
                // deleting the temporary file throws an IOException, the method still returns
                // false.
                try
                {
                    File.Copy(tempFilename, newFileName, true);
                    File.Delete(tempFilename);
                    output =  true;
                }
                catch (IOException)
                {
                }

                return output;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on success and on failure alike, so ResultDataSerializer's results are
                // cleared after every save attempt.
                ResultDataSerializer.ClearResults();
            }
            return false;
        }

        /// <summary>
        /// Serializes the sections in the order main, header, footer. Each section gets its own
        /// collection serializer marked with the same convertedfrom value. The part is created
        /// through a deferred delegate so that SerializeWorksheetSection can skip creating it.
        /// </summary>
        private void SerializeWorkshet(Package package, SerializationHelper helper)
        {
            var worksheetSectionAddPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddMainPartToPackage(package));
            var worksheetRegions = _convertedDocument.Regions.CollectAsList<worksheetRegionType, IRegionType>(item => item);
            var worksheetRegionSerializer = new worksheetRegionCollectionSerializer();
            // With XmlSerializer, the Specified flag makes the optional convertedfrom member get
            // written; without it the value set below would be left out.
            worksheetRegionSerializer.RegionCollection.convertedfromSpecified = true;
            worksheetRegionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item21;
            // Passing true keeps the main section even when it has no regions, so a main part is
            // always added, unlike the header and footer parts.
            SerializeWorksheetSection(worksheetSectionAddPart, worksheetRegions,
                worksheetRegionSerializer , helper, true);

            var headerSectionAddPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddHeaderPartToPackage(package));
            var headerRegions = _convertedDocument.HeaderRegions.CollectAsList<headerFooterRegionType, IRegionType>(item => item);
            var headerRegionSerializer = new headerRegionCollectionSerializer();
            headerRegionSerializer.RegionCollection.convertedfromSpecified = true;
            headerRegionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item21;
            SerializeWorksheetSection(headerSectionAddPart, headerRegions,
                headerRegionSerializer, helper);

            var footerSectionAddPart = new DelegateFunction0<PackagePart>(() => PackageOpsProvider.AddFooterPartToPackage(package));
            var footerRegions = _convertedDocument.FooterRegions.CollectAsList<headerFooterRegionType, IRegionType>(item => item);
            var footerRegionSerializer = new footerRegionCollectionSerializer();
            footerRegionSerializer.RegionCollection.convertedfromSpecified = true;
            footerRegionSerializer.RegionCollection.convertedfrom = applicationVersionType.Item21;
            SerializeWorksheetSection(footerSectionAddPart, footerRegions,
                footerRegionSerializer, helper);
        }

        private static void SerializeWorksheetSection(DelegateFunction0<PackagePart> addPart,
            IList<IRegionType> regions, IRegionCollectionSerializer regionCollectionSerializer, ISerializationHelper helper, bool serializeIfEmpty = false)
        {
          // Example: an empty header list with serializeIfEmpty false returns here and no header
          // part is created. A null or empty main list still continues, because the worksheet call
          // passes true.
          if((regions == null || regions.Count == 0) ) 
            if(!serializeIfEmpty) return;

            PackagePart part = addPart();

            // The strategy returns exactly the given regions, so the serializer writes this list
            // into the newly created part.
            new McdxSerializer(part, 
                new McdxConvertorSerializationStrategy(regions),
                helper, regionCollectionSerializer, null, false).Serialize(part, true);
        }

        /// <summary>
        /// Embeds a copy of the original worksheet under /originalWorksheet/, named after its file
        /// name; nothing happens when the file is missing.
        /// </summary>
        private static void AddOriginalWorskheetInPackage(string originalFileName, Package package)
        {
            if (File.Exists(originalFileName))
            {
                var partUri = new Uri("/originalWorksheet/" + Path.GetFileName(originalFileName), UriKind.Relative);
                // Converts the relative URI into part URI form before it is used for the existence
                // check and for creation.
                partUri = PackUriHelper.CreatePartUri(partUri);

                // Package.CreatePart throws if a part with the same URI already exists, so any
                // earlier part is removed first.
                if (package.PartExists(partUri))
                    package.DeletePart(partUri);
                // Given a temporary path, the lambda removes whatever is there and copies the
                // original worksheet over it; it is invoked with that path by
                // SaveToPartUsingTemporaryFile.
                Action<string> createTempFileAtOriginalWorksheetLocation =
                    tempOriginalFileNameCopy =>
                    {
                        SerializationHelperUtils.TryDeleteTemporaryFile(tempOriginalFileNameCopy);
                        File.Copy(originalFileName, tempOriginalFileNameCopy, true);
                    };
                SerializationHelperUtils.SaveToPartUsingTemporaryFile(
                    createTempFileAtOriginalWorksheetLocation,
                    package.CreatePart(partUri, ""),
                    originalFileName);
            }
        }


    }

    /// <summary>
    /// Supplies a fixed region list to McdxSerializer. GetRegions ignores its provider argument,
    /// and the epilog adds nothing to the XML document.
    /// </summary>
    internal class McdxConvertorSerializationStrategy : ISerializationStrategy
    {
        private readonly IList<IRegionType> _regions;

        public McdxConvertorSerializationStrategy(IList<IRegionType> regions)
        {
            _regions = regions;
        }

        public void SerializeRegionsEpilog(System.Xml.XmlDocument xmlDocument)
        {

        }

        public IList<IRegionType> GetRegions(IS11NProvider s11NProvider)
        {
            return _regions;
        }
    }
}
