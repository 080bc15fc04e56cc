// The package side of the writer: opening the package, adding its parts with their
// relationships, and copying files into parts through a scratch copy.
namespace Valbeza.IO
{
    using System;
    using System.IO;
    using System.IO.Packaging;

    /// <summary>
    /// Package operations that a document reaches through its settable PackageOpsProvider, so
    /// another implementation can stand in for the one below.
    /// </summary>
    public interface IPackageOperationsProvider
    {
        Package GetPackageForWrite(string fileName);
        PackagePart AddCoreMetadataPartToPackage(Package package);
        PackagePart AddMainPartToPackage(Package package);
        PackagePart AddHeaderPartToPackage(Package package);
        PackagePart AddFooterPartToPackage(Package package);
        PackagePart AddPartToPackage(Package package, string uri, string contentType);
    }

    public class PackageOperationsProvider : IPackageOperationsProvider
    {
        public const string CoreUri = "/docProps/core.xml";
        public const string CoreType = "application/vnd.openxmlformats-package.core-properties+xml";
        public const string CoreRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
        public const string WorksheetUri = "/mathcad/worksheet.xml";
        public const string WorksheetType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.worksheet+xml";
        public const string WorksheetRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        public const string HeaderUri = "/mathcad/header.xml";
        public const string HeaderType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.header+xml";
        public const string FooterUri = "/mathcad/footer.xml";
        public const string FooterType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.footer+xml";
        /// <summary>The relationship of any other part: this base and the part's file name.</summary>
        public const string RelationshipBase = "http://schemas.selnozo.com/relationships/";

        /// <summary>
        /// The class has no fields, so one shared instance serves every caller.
        /// </summary>
        public static readonly PackageOperationsProvider Instance = new PackageOperationsProvider();

        public Package GetPackageForWrite(string fileName)
        {
            // FileMode.Create replaces an existing file. The caller owns the package and must
            // close or dispose it so its parts are written out.
            return Package.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
        }

        public PackagePart AddCoreMetadataPartToPackage(Package package)
        {
            // The core metadata and main worksheet parts use the standard package relationship
            // types, not RelationshipBase.
            return AddPart(package, CoreUri, CoreType, CoreRelationship);
        }

        public PackagePart AddMainPartToPackage(Package package)
        {
            return AddPart(package, WorksheetUri, WorksheetType, WorksheetRelationship);
        }

        public PackagePart AddHeaderPartToPackage(Package package)
        {
            // Header and footer go through AddPartToPackage, so each gets RelationshipBase plus
            // its file name.
            return AddPartToPackage(package, HeaderUri, HeaderType);
        }

        public PackagePart AddFooterPartToPackage(Package package)
        {
            return AddPartToPackage(package, FooterUri, FooterType);
        }

        public PackagePart AddPartToPackage(Package package, string uri, string contentType)
        {
            // Example: a uri ending in footer.xml gives GetFileNameWithoutExtension "footer", so
            // the relationship type is RelationshipBase followed by footer. Two parts with the
            // same file name in different folders therefore share one relationship type.
            return AddPart(package, uri, contentType, RelationshipBase + Path.GetFileNameWithoutExtension(uri));
        }

        private static PackagePart AddPart(Package package, string uri, string contentType, string relationshipType)
        {
            // The uri must be relative; CreatePartUri rejects an absolute one.
            Uri partUri = PackUriHelper.CreatePartUri(new Uri(uri, UriKind.Relative));
            // CreatePart throws InvalidOperationException when a part with this URI already
            // exists. The package-level relationship that follows makes the part reachable from
            // the package root.
            PackagePart part = package.CreatePart(partUri, contentType, CompressionOption.Normal);
            package.CreateRelationship(partUri, TargetMode.Internal, relationshipType);
            return part;
        }
    }

    public static class SerializationHelperUtils
    {
        /// <summary>
        /// IO and access errors are swallowed so cleanup never hides the caller's own outcome.
        /// Other exceptions, such as those from an invalid path, still propagate.
        /// </summary>
        public static void TryDeleteTemporaryFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Has createTemporaryFile write a scratch file named after fileName, copies it into the
        /// part and deletes it.
        /// </summary>
        public static void SaveToPartUsingTemporaryFile(Action<string> createTemporaryFile, PackagePart part, string fileName)
        {
            // Only the extension of fileName is used. For example, report.png gives a
            // temporary-folder file named with 32 hex digits followed by .png, so a writer that
            // picks its format by extension sees the right one.
            string temporaryFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(fileName));
            try
            {
                // The callback must create the file at this path. If it throws, or writes nothing,
                // File.OpenRead fails and the exception propagates after the finally block.
                createTemporaryFile(temporaryFile);
                // FileMode.Create on the part stream replaces any earlier content of the part.
                using (Stream source = File.OpenRead(temporaryFile))
                using (Stream target = part.GetStream(FileMode.Create, FileAccess.Write))
                    source.CopyTo(target);
            }
            finally
            {
                // Runs after both success and failure, so the scratch file is removed either way.
                TryDeleteTemporaryFile(temporaryFile);
            }
        }
    }
}
