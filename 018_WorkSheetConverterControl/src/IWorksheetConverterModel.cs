using System.Collections.ObjectModel;

namespace WorkSheetConverterControl {
  /// <summary>
  /// Contains the list of worksheets to be converted.
  /// </summary>
  internal interface IWorksheetConverterModel {
    /// <summary>
    /// Collection of all objects that are displayed in the conversion list.
    /// </summary>
    ObservableCollection<IWorksheetItemDataObject> ItemsCollection { get; }
  }
}
