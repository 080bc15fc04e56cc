using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Spirit.MruFiles
{
    /// <summary>
    /// Interface for managing MRU files presistance to and from application isolated storage.
    ///
    /// </summary>
    internal interface IMruFilePersistanceManager
    {
        /// <summary>
        /// Clear the Mru file items collection.
        /// All file path and file properties are removed.
        /// </summary>
        void Clear();

        /// <summary>
        /// Save the Mru Files to the isolated storage.
        /// </summary>
        void Save();

        /// <summary>
        /// Get all Mru items from storage.
        /// Including those which are saved with IsRemoved == true flag.
        /// </summary>
        void Reload();

        /// <summary>
        /// Get the Mru Files collection. This object is always up to date in the application life, if only it is used to
        /// update MRU files; all files are provided with their properties.
        /// </summary>
        ObservableCollection<MruFileItem> MruFileItemsCollection { get; set; }

        /// <summary>
        /// Get Mru files items from collection which are visible in the UI
        /// According to reasons, these items have not been marked as removed.
        /// </summary>
        /// <returns>Mru items which are marked as IsRemoved == false</returns>
        ObservableCollection<MruFileItem> GetUIVisibleItems();

        /// <summary>
        /// Get all Mru files items from collection, which includes those which have been marked as removed.
        /// </summary>
        /// <returns>all Mru files items from collection.</returns>
        ObservableCollection<MruFileItem> GetAllItems();
    }

    /// <summary>
    /// Each Mru file has a type, these types are bit fields which can exist together are marked as flags.
    /// </summary>
    [Flags]
    public enum MruFileTypes
    {
        /// <summary>
        /// No type, this is the default case.
        /// </summary>
        NoType = 0x00,

        /// <summary>
        /// Regular Mru file type, marks and .xmcd file.
        /// </summary>
        RegularMruFileType = 0x01,

        /// <summary>
        /// New file from template type, marks and .xmcd file which was created from certain template.
        /// </summary>
        NewFromTemplatesMruFileType = 0x02,

        /// <summary>
        /// Regular tempatle file type, marks and .xmct file.
        /// </summary>
        RegularTemplateMruFileType = 0x04,

        /// <summary>
        /// Mru file type for all templates, these can be .xmct or .xmcd files which were created from templates.
        /// </summary>
        MruFileTypeForTemplates = NewFromTemplatesMruFileType + RegularTemplateMruFileType,

        /// <summary>
        /// Mru file type which has the regular type and all template types.
        /// </summary>
        MruFileTypeThatIsBothRegularAndTemplate = RegularMruFileType + MruFileTypeForTemplates

    }
}
