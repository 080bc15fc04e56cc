/*
 * Models a recently used file as dependency properties so that gallery items can bind to its path,
 * pin state and display name. Setting IsPinned runs IsPinned_Changed, which raises the pin-changed
 * event with the new value. SetNumberedName builds a shortened label with a numbered access key
 * from the stored full path. MruFileExtensionComparer groups paths into two classes: .mctx files
 * and everything else.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using Valbeza;

namespace Spirit.MruFiles
{
	/// <summary>
	/// A Most Recently Used file that is available in the gallery
	/// </summary>
	[Serializable]
	[XmlRoot]
	public class MruFileItem : DependencyObject
	{
		public static readonly DependencyProperty NumberedNameProperty = DependencyProperty.Register("NumberedName", typeof(string), typeof(MruFileItem));
		public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(MruFileItem));
		/// <summary>
		/// Only IsPinned has a change callback; the other properties notify bindings only.
		/// </summary>
		public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register("IsPinned", typeof(bool), typeof(MruFileItem), new PropertyMetadata(IsPinned_Changed));
		public static readonly DependencyProperty FullPathAndFileNameProperty = DependencyProperty.Register("FullPathAndFileName", typeof(string), typeof(MruFileItem));

		/// <summary>
		/// Only the first nine entries get a number prefix. File names longer than 27 characters
		/// are shortened.
		/// </summary>
		internal const int NumberedItems = 9;
		internal const int MaximumMruFileNameToDisplay = 27;

		private Delegate2 <MruFileItem, bool> pinChanged;
		/// <summary>
		/// Add and remove use a compare-exchange loop: they read the current delegate, build the
		/// combined one, and store it only if no other thread changed the field in between;
		/// otherwise they retry.
		/// </summary>
		public event Delegate2<MruFileItem, bool>   onPinChangedEvent
		{
			add
			{
				Delegate2<MruFileItem, bool> original, comparand, newDelegate;
				do
				{
					original = pinChanged;
					newDelegate = (Delegate2<MruFileItem, bool>)Delegate.Combine(original, value);
					comparand = System.Threading.Interlocked.CompareExchange<Delegate2<MruFileItem, bool>>(ref pinChanged, newDelegate, original);
				}
				while (comparand != original);
			}

			remove
			{
				Delegate2<MruFileItem, bool> original, comparand, newDelegate;
				do
				{
					original = pinChanged;
					newDelegate = (Delegate2<MruFileItem, bool>)Delegate.Remove(original, value);
					comparand = System.Threading.Interlocked.CompareExchange<Delegate2<MruFileItem, bool>>(ref pinChanged, newDelegate, original);
				}
				while (comparand != original);
			}
		}
		
		public MruFileItem()
		{ }

		public MruFileItem(string fullPathAndName)
		{
			// GetFullPath turns a relative path into an absolute one based on the current
			// directory, and it throws for an invalid path.
			FullPathAndFileName = Path.GetFullPath(fullPathAndName);
			return;
		}

		public MruFileItem(string fullPathAndName, bool isPinned)
			: this(fullPathAndName)
		{
			// The callback fires only when the value actually changes, so passing false, the
			// default, raises no event.
			this.IsPinned = isPinned;

			return;
		}

		public MruFileItem(string fullPathAndName, MruFileTypes mruFileType)
			: this(fullPathAndName)
		{
			this.MruFileType = mruFileType;
			return;
		}

		private static void IsPinned_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The event is raised only when there are subscribers, and it carries the new pin
			// state.
			if (d is MruFileItem && (d as MruFileItem).pinChanged != null)
			{
				(d as MruFileItem).pinChanged(d as MruFileItem, (bool)e.NewValue);
			}
		}
		
		/// <summary>
		/// The full path and name of the file being pinned or unpinned
		/// </summary>
		public string FullPathAndFileName
		{
			get { return (string)GetValue(FullPathAndFileNameProperty); }
			set { SetValue(FullPathAndFileNameProperty, value); }
		}

		public bool IsPinned
		{
			get { return (bool)GetValue(IsPinnedProperty); }
			set { SetValue(IsPinnedProperty, value); }
		}

		public string NumberedName
		{
			get { return (string)GetValue(NumberedNameProperty); }
			set { SetValue(NumberedNameProperty, value); }
		}

		public string FilePath
		{
			get { return (string)GetValue(FilePathProperty); }
			set { SetValue(FilePathProperty, value); }
		}

		public bool HasAccessKey
		{
			get { return true; }
		}
		
		/// <summary>
		/// This is a plain property, so changes to it send no change notification.
		/// </summary>
		public MruFileTypes MruFileType { get; set; }
		
		public void SetNumberedName(int indexInList)
		{
			// FullPathAndFileName must be set first; the parameterless constructor leaves it null,
			// and shortName.Length then throws.
			string shortName = Path.GetFileName(this.FullPathAndFileName);
			string name = shortName;

			if (shortName.Length > MaximumMruFileNameToDisplay)
			{
				// Keeps the last 27 characters. For example, a 30-character name becomes "..."
				// followed by characters 4 to 30.
				name = "..." + shortName.Substring(shortName.Length - (MaximumMruFileNameToDisplay), MaximumMruFileNameToDisplay);
			}

			// indexInList is zero-based: index 0 gives "_1. name", where the underscore marks the
			// WPF access key, and index 8 gives "_9. ". Index 9 and above give the bare name.
			this.NumberedName = indexInList + 1 > NumberedItems ? name : String.Format("_{0}. ", indexInList + 1) + name;
		}
	}

	public class MruFileExtensionComparer : IEqualityComparer<object>
	{
		public Boolean Equals(object x, object y)
		{
			// Two items are equal when both have a .mctx extension or when neither does. For
			// example, "a.MCTX" equals "b.mctx", and "a.txt" equals "b.doc". Items that are not
			// strings count as non-.mctx.
			return IsMctxExtension(x as string) ? IsMctxExtension(y as string) : !IsMctxExtension(y as string);
		}

		public Int32 GetHashCode(object obj)
		{
			// Only two hash values are possible, which matches the two equality classes in Equals.
			return IsMctxExtension(obj as string) ? ".mctx".GetHashCode() : ".*".GetHashCode();
		}

		private static Boolean IsMctxExtension(string path)
		{
			string fileExtension = Path.GetExtension(path);
			// The extension check ignores case.
			return ".mctx".Equals(fileExtension, StringComparison.OrdinalIgnoreCase);
		}
	}
}
