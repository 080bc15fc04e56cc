/*
 * Maintains the recent-files list. One master collection is kept in user settings through an
 * IMruFilePersistanceManager, mirrored into the bindable MruList, and filtered into regular, mixed
 * and template sublists for the menus. Adding a file and toggling a pin each reload the stored
 * settings, insert into the stored collection and MruList at the same index, and save. New,
 * reopened and re-pinned entries go to the slot just after the last pinned entry.
 * LoadMruItemsAndRegisterToPinChanged fills MruList from storage and hooks each item's pin event
 * to onPinChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using Valbeza;
using Valbeza.FunctionalitiesLimitation;

namespace Spirit.MruFiles
{
    public class MruFileManager : DependencyObject
    {
        public const int TotalInList = 25;
        /// <summary>
        /// ItemsToDisplay caps RegularMruList and GetUIVisibleItems. TemplatesToDisplay caps
        /// TemplateMruList and also sets how many entries MruAccessKeyConverter numbers.
        /// </summary>
        public const int ItemsToDisplay = 15;
        public const int TemplatesToDisplay = 9;
        public const int NumberOfMixedDocumentsToDisplayWithNoWindchill = 10;
        public const int NumberOfMixedDocumentsToDisplayWithWindchill = 9;

        /// <summary>
        /// Gives 9 when IntegrationCommands.Instance exists and WcEnable is true, otherwise 10; a
        /// null Instance counts as disabled. The value is read anew on each access.
        /// </summary>
        public static int MixedDocumentsToDisplay
        {
            get { return IntegrationCommands.Instance != null && IntegrationCommands.Instance.WcEnable ? NumberOfMixedDocumentsToDisplayWithWindchill 
                : NumberOfMixedDocumentsToDisplayWithNoWindchill; }
        }
        
        private IMruFilePersistanceManager userConfigPersistance;
        /// <summary>
        /// Computed once per instance: Min(15, Min(9, 9 or 10)) gives 9 with either integration
        /// state.
        /// </summary>
        public int MaxNumberOfPinnedItems = Math.Min(ItemsToDisplay, Math.Min(9, MixedDocumentsToDisplay));

        /// <summary>
        /// The default collection in the metadata is one instance shared by all MruFileManager
        /// objects until a list property is assigned. The other three registrations work the same
        /// way.
        /// </summary>
        public static readonly DependencyProperty MruListProperty =
            DependencyProperty.Register("MruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

        public static readonly DependencyProperty RegularMruListProperty =
            DependencyProperty.Register("RegularMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

        public static readonly DependencyProperty TemplateMruListProperty =
            DependencyProperty.Register("TemplateMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));
        
        public static readonly DependencyProperty MixedMruListProperty =
            DependencyProperty.Register("MixedMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));
        
        /// <summary>
        /// Construction does not load the list; that waits for LoadMruItemsAndRegisterToPinChanged
        /// or the resync in AddMRUFileItemIfNeeded. The command rules are registered again on every
        /// construction.
        /// </summary>
        public MruFileManager()
        {
            userConfigPersistance = new MruUserConfigPersistance();
            SetMruCommandsFunctionalityParameters();
        }

        private static void SetMruCommandsFunctionalityParameters()
        {
            AppCommands.MruOpenEngineeringDocWithoutCommandExtender.AddFunctionalityKeyAccordingParameter(".mctx", EnumFunctionalityKey.ValidateOpenTemplate);
            AppCommands.MruOpenEngineeringDocWithoutCommandExtender.AddFunctionalityKeyAccordingParameter(".*", EnumFunctionalityKey.UpdateMruItemList);
            /* MruNewEngineeringDocWithoutCommandExtender */
            AppCommands.MruNewEngineeringDocWithoutCommandExtender.AddFunctionalityKeyAccordingParameter(".mctx", EnumFunctionalityKey.ValidateNewTemplate);
            AppCommands.MruNewEngineeringDocWithoutCommandExtender.AddFunctionalityKeyAccordingParameter(".*", EnumFunctionalityKey.UpdateMruItemList);
        }

        /// <summary>
        /// Removes the item before computing the slot, so it is not counted as its own last pinned
        /// predecessor, then inserts it right after the last pinned entry. Example: with pinned
        /// items at 0 and 1, toggling the item at 5 puts it at 2. Pinning and unpinning take the
        /// same path.
        /// </summary>
        public void onPinChanged(MruFileItem mruFileItem, bool pinned)
        {
            userConfigPersistance.Reload();
            RemoveMruItem(mruFileItem);
            int locationIndexForMruItem = GetIndexOfLastPinnedItem() + 1;
            InsertMruItemAtSpecificSpot(locationIndexForMruItem, mruFileItem);
            UpdateMruSubLists();
        }

        public ObservableCollection<MruFileItem> MruList
        {
            get { return (ObservableCollection<MruFileItem>)GetValue(MruListProperty); }
            set { SetValue(MruListProperty, value); }
        }

        public ObservableCollection<MruFileItem> RegularMruList
        {
            get { return (ObservableCollection<MruFileItem>)GetValue(RegularMruListProperty); }
            set { SetValue(RegularMruListProperty, value); }
        }

        public ObservableCollection<MruFileItem> TemplateMruList
        {
            get { return (ObservableCollection<MruFileItem>)GetValue(TemplateMruListProperty); }
            set { SetValue(TemplateMruListProperty, value); }
        }
        
        public ObservableCollection<MruFileItem> MixedMruList
        {
            get { return (ObservableCollection<MruFileItem>)GetValue(MixedMruListProperty); }
            set { SetValue(MixedMruListProperty, value); }
        }

        public int NumberedItems
        {
            get { return TemplatesToDisplay; }
        }

        /// <summary>
        /// Reloads, then records only .mcdx, .xmcd and .mctx paths, matched case-insensitively
        /// through ToLower.
        /// </summary>
        internal void AddMRUFileItemIfNeeded(string fullPathAndName)
        {
            userConfigPersistance.Reload();
            if (userConfigPersistance.MruFileItemsCollection==null)
            {
                userConfigPersistance.MruFileItemsCollection = new Properties.MruObservableCollection();
            }
            string extension = Path.GetExtension(fullPathAndName).ToLower();
            MruFileItem mruFileItem = GetMruFileItem(fullPathAndName);
            if (extension != ".mcdx" && extension != ".xmcd" && extension != ".mctx")
            {
                return;
            }

            // Evicts only for a path not yet stored, and only when the stored count equals
            // TotalInList (25). If every entry is pinned, nothing can be evicted and the new path
            // is dropped.
            if (mruFileItem == null && userConfigPersistance.MruFileItemsCollection.Count == TotalInList)
            {
                MruFileItem itemToRemove = RemoveLastNotPinnedItem();
                if (itemToRemove == null)
                    return;
            }

            MruFileTypes mruFileType = MruFileTypes.RegularMruFileType;
            if (extension.Equals(".mctx", StringComparison.OrdinalIgnoreCase))
            {
                mruFileType = MruFileTypes.MruFileTypeForTemplates;
            }

            // Eviction and Reload change only the stored collection, so MruList is recopied from
            // it when the counts differ. This keeps both indexes aligned for the insert.
            if (MruList.Count != userConfigPersistance.MruFileItemsCollection.Count)
            {
                MruList = userConfigPersistance.GetAllItems();
            }
            InsertMruItem(fullPathAndName, mruFileItem, mruFileType);
        }

        /// <summary>
        /// Pinned entries are not moved. An unpinned entry already in the first slot after the
        /// pinned block is left alone; one elsewhere is removed from storage and reinserted there.
        /// Example: with a pinned item at 0 and a stored item at 4, reopening that item moves it to
        /// 1.
        /// </summary>
        private void InsertMruItem(string fullPathAndName, MruFileItem item, MruFileTypes type)
        {
            MruFileItem mruFileItem = item ?? new MruFileItem(fullPathAndName, type);
            if (mruFileItem.IsPinned)
            {
                return;
            }
            int indexForMruItem = GetIndexOfLastPinnedItem() + 1;
            if (userConfigPersistance.MruFileItemsCollection.Contains(mruFileItem))
            {
                if (userConfigPersistance.MruFileItemsCollection.IndexOf(mruFileItem) == indexForMruItem)
                {
                    return;
                }
                RemoveItem(mruFileItem);
            }
            InsertMruItemAtSpecificSpot(indexForMruItem, mruFileItem);
        }

        /// <summary>
        /// Both collections must be aligned for one index to name the same slot; the settings are
        /// saved after each insert.
        /// </summary>
        private void InsertMruItemAtSpecificSpot(int indexWhereTobeAdded, MruFileItem mruFileItem)
        {
            MruList.Insert(indexWhereTobeAdded, mruFileItem);
            userConfigPersistance.MruFileItemsCollection.Insert(indexWhereTobeAdded, mruFileItem);
            userConfigPersistance.Save();
        }
        
        /// <summary>
        /// Returns -1 when no item is pinned, so callers adding 1 insert at the top, index 0.
        /// </summary>
        private int GetIndexOfLastPinnedItem()
        {
            MruFileItem lastPinnedItem = userConfigPersistance.MruFileItemsCollection.LastOrDefault(item => item.IsPinned);
            return lastPinnedItem != null ? userConfigPersistance.MruFileItemsCollection.IndexOf(lastPinnedItem) : -1;
        }

        /// <summary>
        /// Finds the stored entry by case-insensitive path rather than by object, since the UI item
        /// may be a different object after Reload. First throws if no entry matches.
        /// </summary>
        private void RemoveMruItem(MruFileItem mruItem)
        {
            MruFileItem mruFileItemInPersistance = userConfigPersistance.MruFileItemsCollection.First(
                item => String.Equals(item.FullPathAndFileName, mruItem.FullPathAndFileName, StringComparison.OrdinalIgnoreCase));
            MruList.Remove(mruItem);
            RemoveItem(mruFileItemInPersistance);
        }

        public static void FixAccessKey(IEnumerable<MruFileItem> list)
        {
            list.EachWithIndex((index, item) => item.SetNumberedName(index));
        }

        /// <summary>
        /// Keeps only entries that share no flag with type, in their order. The filtered copy is
        /// built before Clear because the query reads the same collection. MruList and the sublists
        /// are left unchanged. A missing collection is replaced by an empty one and saved.
        /// </summary>
        public void ClearPersistence(MruFileTypes type)
        {
            if (userConfigPersistance.MruFileItemsCollection != null)
            {
                var filteredItems = new ObservableCollection<MruFileItem>(userConfigPersistance.MruFileItemsCollection.Where(item => ((item.MruFileType & type) == 0)));
                userConfigPersistance.MruFileItemsCollection.Clear();
                filteredItems.Each(item => userConfigPersistance.MruFileItemsCollection.Add(item));
                userConfigPersistance.Save();
            }
            else
            {
                userConfigPersistance.MruFileItemsCollection = new Properties.MruObservableCollection();
                userConfigPersistance.Save();
            }
        }

        private void RemoveItem(MruFileItem fileItem)
        {
            userConfigPersistance.MruFileItemsCollection.Remove(fileItem);
            userConfigPersistance.Save();
        }

        /// <summary>
        /// Normalizes with Path.GetFullPath, then compares exactly, so the same path spelled with
        /// other letter case is not found here.
        /// </summary>
        private MruFileItem GetMruFileItem(string fullPathAndName)
        {
            fullPathAndName = Path.GetFullPath(fullPathAndName);
            return userConfigPersistance.MruFileItemsCollection.FirstOrDefault(item => item.FullPathAndFileName == fullPathAndName);
        }

        /// <summary>
        /// Takes the unpinned entry nearest the end; returns null if all entries are pinned or none
        /// exist.
        /// </summary>
        private MruFileItem RemoveLastNotPinnedItem()
        {
            MruFileItem itemToRemove = userConfigPersistance.MruFileItemsCollection.LastOrDefault(item => !item.IsPinned);
            if (itemToRemove == null)
            {
                return null;
            }
            RemoveItem(itemToRemove);
            return itemToRemove;
        }

        public void Menu_Opened(object sender, RoutedEventArgs e)
        {
            LoadMruItemsAndRegisterToPinChanged();
        }

        public void LoadMruItemsAndRegisterToPinChanged()
        {
            userConfigPersistance.Reload();
            if (userConfigPersistance.MruFileItemsCollection == null)
            {
                userConfigPersistance.MruFileItemsCollection = new Properties.MruObservableCollection();
            }
            // Replaces MruList with a copy of the stored items, so the sublists and pin
            // subscriptions follow the newly loaded objects.
            MruList = userConfigPersistance.GetAllItems();

            UpdateMruSubLists();
            foreach (MruFileItem mruFileItem in MruList)
            {
                mruFileItem.onPinChangedEvent += onPinChanged;
            }
            //Maybe some configuration was changed by other instance on this session so, reload and then save will save the user interface visible sepcificComboItems collection only
            userConfigPersistance.Clear();
            // Clear swaps in an empty collection in memory only, and this Reload restores the
            // saved values; nothing is saved in between.
            userConfigPersistance.Reload();
        }

        /// <summary>
        /// Each sublist keeps MruList order, filters by flag and takes the first 15 regular, 9 or
        /// 10 mixed, or 9 template items. An item with several flags can appear in more than one
        /// sublist. Only RegularMruList gets numbered names.
        /// </summary>
        private void UpdateMruSubLists()
        {
            RegularMruList = new ObservableCollection<MruFileItem>(MruList.Where(item => (item.MruFileType & MruFileTypes.RegularMruFileType) != 0).Take(ItemsToDisplay));
            FixAccessKey(RegularMruList);
            MixedMruList = new ObservableCollection<MruFileItem>(MruList.Where(item => (item.MruFileType & MruFileTypes.MruFileTypeThatIsBothRegularAndTemplate) != 0).Take(MixedDocumentsToDisplay));
            TemplateMruList = new ObservableCollection<MruFileItem>(MruList.Where(item => (item.MruFileType & MruFileTypes.NewFromTemplatesMruFileType) != 0).Take(TemplatesToDisplay));
        }
    }
}
