using System.ComponentModel;

namespace WorkSheetConverterControl {
  /// <summary>
  /// Describes the conversion info encapsulated for a given row in the
  /// list of Worksheets.
  /// </summary>
  public interface IWorksheetItemDataObject :
    INotifyPropertyChanged {
    string SourceFile { get; }
    string DestinationFile { get; set; }
    string Version { get; set; }
    ConverterStatus Status { get; set; }
    double Progress { get; set; }
    /// <summary>
    /// Counts the remaining attempts after a failure, starting from the retry count given to
    /// StartConversion.
    /// </summary>
    int RetrialsLeft { get; set; }
  }
}
