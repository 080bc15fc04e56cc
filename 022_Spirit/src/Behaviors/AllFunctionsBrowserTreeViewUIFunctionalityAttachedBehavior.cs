/*
 * Ties each top-level category of a function-browser tree view to a functionality key, then shows
 * or locks the category according to the behavior the functionality service reports for that key.
 * On load, each category's key is worked out from the function items inside it and stored by
 * category name. Later passes look the key up by name instead of working it out again; they run
 * after the grouped view changes and after the license type changes. Every pass walks the
 * generated category containers through PerformActionForEachTreeViewCategoryItem. Expanding a
 * category whose behavior is BKHidden is undone on the dispatcher, and the freemium about-box
 * command runs instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Valbeza;
using Valbeza.Controls;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;

namespace Spirit.Behaviors
{
	public class AllFunctionsBrowserTreeViewUIFunctionalityAttachedBehavior : BaseUIFunctionalityAttachedBehavior
	{
		/// <summary>
		/// Maps a category group name to the key found for it. It is filled only in OnLoaded, so a
		/// category that first appears later has no entry and the lookup helper asserts for it.
		/// </summary>
		private readonly Dictionary<string, EnumFunctionalityKey> _treeViewCategoryItemsNamesToFunctionalityKeysDictionary = new Dictionary<string, EnumFunctionalityKey>();

		protected override void OnLoaded()
		{
			base.OnLoaded();

			// The tree view is expected to show this grouped view. Without it nothing is set up
			// and no events are subscribed.
			CollectionViewSource functionViewByCategory = AssociatedObject.TryFindResource(FunctionBrowser.FunctionViewByCategory) as CollectionViewSource;
			if (functionViewByCategory != null)
			{
				Action<TreeViewItem> treeViewCategoryItemAction = (TreeViewItem treeViewCategoryItem) =>
				{
					// The key is computed only here, from the function items. Later passes reuse
					// it from the dictionary by category name.
					EnumFunctionalityKey categoryFunctionalityKey = GetCategoryFunctionalityKeyForTreeViewItem(treeViewCategoryItem.Items);
					string itemCategoryName;
					if (TryGetTreeViewCategoryItemName(treeViewCategoryItem, out itemCategoryName))
					{
						// Dictionary.Add throws on a duplicate key, so category group names must
						// be unique within the tree.
						_treeViewCategoryItemsNamesToFunctionalityKeysDictionary.Add(itemCategoryName, categoryFunctionalityKey);
						InitilizeTreeViewCategoryItemBehavior(treeViewCategoryItem, categoryFunctionalityKey);
					}
				};

				PerformActionForEachTreeViewCategoryItem(treeViewCategoryItemAction);

				// Both subscriptions are made after the first pass, so the dictionary is filled
				// before either handler reads it.
				FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnFunctionalityServicePropertyChanged;
				functionViewByCategory.View.CollectionChanged += FunctionBrowserFunctionViewByCategoryViewRefreshed;
			}
			else
			{
				DebugTools.DevAssert(false, "Could not get the FunctionViewByCategory CollectionViewSource View.");
			}
		}

		/// <summary>
		/// After the grouped view's collection changes, the category containers may be new objects
		/// that lack the behavior key and the Expanded handler. This handler applies both again,
		/// taking each key from the dictionary rather than from the items.
		/// </summary>
		private void FunctionBrowserFunctionViewByCategoryViewRefreshed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Action<TreeViewItem> treeViewCategoryItemAction = (TreeViewItem treeViewCategoryItem) =>
			{
				EnumFunctionalityKey categoryFunctionalityKey;
				if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewCategoryItem, out categoryFunctionalityKey))
				{
					InitilizeTreeViewCategoryItemBehavior(treeViewCategoryItem, categoryFunctionalityKey);
				}
			};

			PerformActionForEachTreeViewCategoryItem(treeViewCategoryItemAction);
		}

		/// <summary>
		/// Stores the behavior key the service reports for this category on the container, and
		/// hooks Expanded so a locked category can refuse to open.
		/// </summary>
		private void InitilizeTreeViewCategoryItemBehavior(TreeViewItem treeViewCategoryItem, EnumFunctionalityKey categoryFunctionalityKey)
		{
			EnumFunctionalityBehaviorKey expectedBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(categoryFunctionalityKey);
			SetUIFunctionalityBehaviorKey(treeViewCategoryItem, expectedBehaviorKey);

			treeViewCategoryItem.Expanded += OnTreeViewItemExpanded;
		}

		/// <summary>
		/// Finds the key shared by all function items of a category by intersecting their key
		/// lists. For example, first item {A, B} and second {B, C} intersect to {B}; the count is
		/// 1, the loop stops, and B is returned. An empty intersection gives FKNone.
		/// </summary>
		private static EnumFunctionalityKey GetCategoryFunctionalityKeyForTreeViewItem(ItemCollection treeViewCategoryItems)
		{
			IEnumerable<EnumFunctionalityKey> keysCollection = new List<EnumFunctionalityKey>();
			int keysCount = 0;

			if (DebugTools.DevAssert(treeViewCategoryItems.Count > 0, "No function elements inside category.").Passed)
			{
				((List<EnumFunctionalityKey>)keysCollection).AddRange(GetItemCategoriesFunctionalityKeys(treeViewCategoryItems[0]));
				keysCount = keysCollection.Count();

				// Stops once one key or none remains, so items after that point are not checked.
				for (int treeViewItem = 1; treeViewItem < treeViewCategoryItems.Count; treeViewItem++)
				{
					IList<EnumFunctionalityKey> propertyKeysCollection = GetItemCategoriesFunctionalityKeys(treeViewCategoryItems[treeViewItem]);
					// Intersect is lazy and wraps the previous sequence, so each Count()
					// enumerates the whole chain again.
					keysCollection = keysCollection.Intersect(propertyKeysCollection);
					keysCount = keysCollection.Count();

					if (keysCount == 0 || keysCount == 1)
					{
						break;
					}
				}
			}

			DebugTools.DevAssert(keysCount == 0 || keysCount == 1, "More than one functionality key was found for category.");

			// If several keys are left, the first one is returned after the assertion.
			return keysCollection.Count() != 0 ? keysCollection.ElementAt(0) : EnumFunctionalityKey.FKNone;
		}

		/// <summary>
		/// Collects up to three category keys from a function item, which must be a DictionaryEntry
		/// whose Value is a VisualFunctionDescriptor. FKNone slots are skipped, so the list may be
		/// empty; any other item also gives an empty list.
		/// </summary>
		private static IList<EnumFunctionalityKey> GetItemCategoriesFunctionalityKeys(object functionItem)
		{
			IList<EnumFunctionalityKey> functionKeysCollection = new List<EnumFunctionalityKey>();

			if (functionItem is DictionaryEntry)
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)functionItem;
				if (dictionaryEntry.Value is VisualFunctionDescriptor)
				{
					VisualFunctionDescriptor descriptor = dictionaryEntry.Value as VisualFunctionDescriptor;
					if (descriptor.CategoryFunctionalityKey != EnumFunctionalityKey.FKNone)
					{
						functionKeysCollection.Add(descriptor.CategoryFunctionalityKey);
					}
					if (descriptor.Category2FunctionalityKey != EnumFunctionalityKey.FKNone)
					{
						functionKeysCollection.Add(descriptor.Category2FunctionalityKey);
					}
					if (descriptor.Category3FunctionalityKey != EnumFunctionalityKey.FKNone)
					{
						functionKeysCollection.Add(descriptor.Category3FunctionalityKey);
					}

					return functionKeysCollection;
				}
			}

			DebugTools.DevAssert(false, "TreeViewItem (function inside category) is not valid.");

			return functionKeysCollection;
		}

		/// <summary>
		/// Behavior keys are refreshed first so that the collapse pass sees the new BKHidden
		/// values.
		/// </summary>
		private void OnFunctionalityServicePropertyChanged(object sender, EventArgs eventArgs)
		{
			UpdateElementBehavior();

			CollapseAllLockedCategories();
		}

		/// <summary>
		/// Asks the service again for each known category's key. The Expanded handler is not
		/// attached again here.
		/// </summary>
		private void UpdateElementBehavior()
		{
			Action<TreeViewItem> treeViewCategoryItemAction = (TreeViewItem treeViewCategoryItem) =>
			{
				EnumFunctionalityKey categoryFunctionalityKey;
				if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewCategoryItem, out categoryFunctionalityKey))
				{
					EnumFunctionalityBehaviorKey expectedBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(categoryFunctionalityKey);
					SetUIFunctionalityBehaviorKey(treeViewCategoryItem, expectedBehaviorKey);
				}
			};

			PerformActionForEachTreeViewCategoryItem(treeViewCategoryItemAction);
		}
		
		private void OnTreeViewItemExpanded(object sender, RoutedEventArgs e)
		{
			var treeViewItem = sender as TreeViewItem;
			if (null != treeViewItem)
			{
				EnumFunctionalityBehaviorKey behaviorKey = GetUIFunctionalityBehaviorKey(treeViewItem);
				if (behaviorKey == EnumFunctionalityBehaviorKey.BKHidden)
				{
					// The collapse is posted at DataBind priority rather than done at once, so it
					// runs after this handler returns instead of inside the expansion.
					Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action<TreeViewItem, bool>(SetIsExpandedValue), treeViewItem, false);
					// Handled stops the bubbling Expanded event from reaching parent elements.
					e.Handled = true;

					EnumFunctionalityKey functionalityKey;
					if (TryGetTreeViewCategoryFunctionalityKeyFromDictionary(treeViewItem, out functionalityKey))
					{
						var param = new DisplayFreemiumAboutBoxCommandParameter(treeViewItem, functionalityKey);
						// Passes the locked item and its functionality key, with no explicit
						// command target.
						AppCommands.DisplayFreemiumAboutBox.Execute(param, null);
					}
				}
			}
		}

		private static void SetIsExpandedValue(TreeViewItem treeViewItem, bool value)
		{
			treeViewItem.IsExpanded = value;
		}

		/// <summary>
		/// Closes categories that are already open when their behavior has just become BKHidden;
		/// unlike the Expanded path, this sets IsExpanded directly.
		/// </summary>
		private void CollapseAllLockedCategories()
		{
			Action<TreeViewItem> treeViewCategoryItemAction = (TreeViewItem treeViewCategoryItem) =>
			{
				if (GetUIFunctionalityBehaviorKey(treeViewCategoryItem) == EnumFunctionalityBehaviorKey.BKHidden)
				{
					treeViewCategoryItem.IsExpanded = false;
				}
			};

			PerformActionForEachTreeViewCategoryItem(treeViewCategoryItemAction);
		}
				
		/// <summary>
		/// Categories come from a grouped view, so each container's Header is a CollectionViewGroup
		/// whose Name serves as the dictionary key. A name that is not a string, or is empty, gives
		/// false.
		/// </summary>
		private static bool TryGetTreeViewCategoryItemName(TreeViewItem treeViewCategoryItem, out string categoryName)
		{
			categoryName = null;

			CollectionViewGroup collectionViewGroup = treeViewCategoryItem.Header as CollectionViewGroup;
			if (collectionViewGroup != null)
			{
				categoryName = collectionViewGroup.Name as string;
			}

			if (string.IsNullOrEmpty(categoryName))
			{
				DebugTools.DevAssert(false, "Couldn't get string name of the tree view category item.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks up the key stored in OnLoaded by the container's group name. A name missing from
		/// the dictionary gives false, with the key set to FKNone.
		/// </summary>
		private bool TryGetTreeViewCategoryFunctionalityKeyFromDictionary(TreeViewItem treeViewCategoryItem, out EnumFunctionalityKey categoryFunctionalityKey)
		{
			categoryFunctionalityKey = EnumFunctionalityKey.FKNone;

			string itemCategoryName;
			if (TryGetTreeViewCategoryItemName(treeViewCategoryItem, out itemCategoryName))
			{
				if (_treeViewCategoryItemsNamesToFunctionalityKeysDictionary.ContainsKey(itemCategoryName))
				{
					categoryFunctionalityKey = _treeViewCategoryItemsNamesToFunctionalityKeysDictionary[itemCategoryName];
				}
				else
				{
					DebugTools.DevAssert(false, "Could not find item name in the tree view category dictionary.");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Visits only top-level items, which are the category groups. ContainerFromIndex returns
		/// null for an item whose container has not been generated, and such items are skipped.
		/// </summary>
		private void PerformActionForEachTreeViewCategoryItem(Action<TreeViewItem> action)
		{
			TreeView treeView = AssociatedObject as TreeView;
			if (treeView != null && treeView.ItemContainerGenerator != null)
			{
				for (int i = 0; i < treeView.Items.Count; i++)
				{
					TreeViewItem treeViewCategoryItem = treeView.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
					if (treeViewCategoryItem != null)
					{
						action(treeViewCategoryItem);
					}
					else
					{
						DebugTools.DevAssert(false, "Could not get the TreeViewItem.");
					}
				}
			}
			else
			{
				DebugTools.DevAssert(false, "Not TreeView type or doesn't have item container (UI) generator.");
			}
		}
	}
}
