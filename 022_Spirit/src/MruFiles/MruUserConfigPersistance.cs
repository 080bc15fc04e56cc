/*
 * Adapts the Settings object to IMruFilePersistanceManager. The MRU collection is read and written
 * through the MyMRUItems setting, and Save and Reload pass straight to the settings. The Get
 * methods return new ObservableCollection copies, either of all items or of the first
 * ItemsToDisplay, so adding to or removing from a copy leaves the stored collection as it was.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Spirit.Properties;

namespace Spirit.MruFiles
{
    public class MruUserConfigPersistance : IMruFilePersistanceManager
    {
        private readonly Properties.Settings _settings;

        public MruUserConfigPersistance() : this(Properties.Settings.Default)
        {
        }

        private MruUserConfigPersistance(Properties.Settings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Replaces the setting in memory only; it is not stored until Save runs.
        /// </summary>
        public void Clear()
        {
            _settings.MyMRUItems = new MruObservableCollection();
        }

        public void Save()
        {
            _settings.Save();
        }

        public void Reload()
        {
            _settings.Reload();
        }

        public ObservableCollection<MruFileItem> MruFileItemsCollection
        {
            get { return _settings.MyMRUItems; }
            // The cast requires a MruObservableCollection; assigning a plain ObservableCollection
            // throws InvalidCastException.
            set { _settings.MyMRUItems = (MruObservableCollection)value; }
        }

        public ObservableCollection<MruFileItem> GetUIVisibleItems()
        {
            return new ObservableCollection<MruFileItem>(_settings.MyMRUItems.Take(MruFileManager.ItemsToDisplay));
        }

        public ObservableCollection<MruFileItem> GetAllItems()
        {
            return new ObservableCollection<MruFileItem>(_settings.MyMRUItems);
        }
    }
}
