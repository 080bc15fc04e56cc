using System;

namespace WorkSheetConverterControl {
  /// <summary>
  /// Order fixes the underlying numbers, so values that depend on them change if members are
  /// reordered.
  /// </summary>
  public enum ConverterStatus {
    InProgress,
    None,
    CompleteOK,
    Error,
    Queued
  }

  /// <summary>
  /// Interface that describes the operations available from WorkSheetConverterControl.
  /// </summary>
  public interface IWorksheetConverterControl: IDisposable {
    /// <summary>
    /// Adds an array of worksheets to the list for conversion.
    /// </summary>
    /// <param name="worksheets">Worksheets to be added.</param>
    void AddSourceWorksheets(string[] worksheets);
    /// <summary>
    /// Removes a worksheet from the converter using the selected index.
    /// </summary>
    void RemoveSourceWorksheet();
    /// <summary>
    /// Removes all worksheets from the converter.
    /// </summary>
    void RemoveAllWorksheets();
    /// <summary>
    /// Recursively Add all referenced worksheets to the end of the list for conversion.
    /// </summary>
    void AddReferencedWorksheets();
    /// <summary>
    /// Checks if a worksheet exists with the specified path in the source worksheet list.
    /// </summary>
    bool ContainsWorksheet(string worksheetPath);
    /// <summary>
    /// Gets worksheet items for items that are not blank.
    /// </summary>
    /// <returns>Returns an array of worksheet items for non-empty items.</returns>
    IWorksheetItemDataObject[] CollectActualItems();
    /// <summary>
    /// Counts the number of items that are not blank.
    /// </summary>
    /// <returns>Returns the count of non-empty worksheet items.</returns>
    int CountActualItems();
    /// <summary>
    /// Selects a worksheet using the specified index.
    /// </summary>
    /// <param name="worksheetIndex">The index of the worksheet that will be selected.</param>
    void SelectWorksheet(int worksheetIndex);
    /// <summary>
    /// Starts the conversion.
    /// </summary>
    /// <param name="overwriteFiles">Whether to overwrite existing target files or not.</param>
    /// <param name="numOfRetrials">Number of times to attempt converting the file if an error is encountered.</param>
    void StartConversion(bool overwriteFiles, int numOfRetrials);
    /// <summary>
    /// Block the calling thread until the current converter operations are completed or the timeout elapses.
    /// </summary>
    /// <param name="millisecondTimeout">Maxmimum amount of time to wait in ms (0 indicates no wait)</param>
    /// <returns>True is returned if the frame is idle.  False otherwise - e.g., timeout elapsed.</returns>
    bool WaitForAll(int millisecondTimeout);
  }
}
