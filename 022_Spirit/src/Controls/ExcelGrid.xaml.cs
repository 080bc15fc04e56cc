/*
 * Shows an ExcelSheet taken from the DataContext in a DataGrid, and keeps a typed cell range and
 * the grid selection in step in both directions. A new sheet rebuilds one text column per sheet
 * column and publishes Rows, Columns and SheetName; once the grid has loaded, every cell is
 * selected. Selection changes in the grid flow through HandleSelectedCellsChanged into the
 * SelectedColumns, SelectedRows and SelectedRange strings. Edits to SelectedColumns or
 * SelectedRows flow back through SelectCells into the grid. The _userSelection flag and the
 * detaching of OnSelectedCellsChanged stop each direction from triggering the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls.Core.Excel;

namespace Spirit.Controls
{
    public partial class ExcelGrid
    {
        /// <summary>
        /// Read-only outside the class; the default is an empty list, so Rows.Count() is 0 until a
        /// sheet has been set.
        /// </summary>
        static readonly DependencyPropertyKey RowsPropertyKey = DependencyProperty.RegisterReadOnly("Rows", typeof(IEnumerable<ExcelRow>), typeof(ExcelGrid), new FrameworkPropertyMetadata(new List<ExcelRow>()));
        public static readonly DependencyProperty RowsProperty = RowsPropertyKey.DependencyProperty;

        /// <summary>
        /// Null until a sheet arrives; SelectCells returns before reading it while Rows is still
        /// the empty default.
        /// </summary>
        public static readonly DependencyPropertyKey ColumnsPropertyKey = DependencyProperty.RegisterReadOnly("Columns", typeof(IEnumerable<string>), typeof(ExcelGrid), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ColumnsProperty = ColumnsPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey SheetNamePropertyKey = DependencyProperty.RegisterReadOnly("SheetName", typeof(string), typeof(ExcelGrid), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty SheetNameProperty = SheetNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Written only by this class, in the form "Sheet!A1:C10"; unlike the two properties below
        /// it has no change callback, so writing it never moves the grid selection.
        /// </summary>
        public static readonly DependencyProperty SelectedRangeProperty = DependencyProperty.Register(
            "SelectedRange", typeof(string), typeof(ExcelGrid));

        /// <summary>
        /// Column text such as "A - C" or "B"; any change, from a binding or from this class, runs
        /// SelectedRangeChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedColumnsProperty = DependencyProperty.Register(
            "SelectedColumns", typeof(string), typeof(ExcelGrid), new FrameworkPropertyMetadata(SelectedRangeChanged));

        /// <summary>
        /// Row text such as "1 - 10" or "4"; SelectCells parses it with RowsValidationRule.
        /// </summary>
        public static readonly DependencyProperty SelectedRowsProperty = DependencyProperty.Register(
            "SelectedRows", typeof(string), typeof(ExcelGrid), new FrameworkPropertyMetadata(SelectedRangeChanged));

        /// <summary>
        /// Set true after the grid reports a non-empty selection and false by ClearSelection; a
        /// failed parse in SelectCells leaves it unchanged.
        /// </summary>
        static readonly DependencyProperty SelectionValidProperty = DependencyProperty.Register(
            "SelectionValid", typeof(bool), typeof(ExcelGrid), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
               "Zoom", typeof(double), typeof(ExcelGrid), new FrameworkPropertyMetadata(1.0));

        public static readonly DependencyProperty WorksheetHasDataProperty = DependencyProperty.Register(
            "WorksheetHasData", typeof(bool), typeof(ExcelGrid), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// True only while this class writes the selection strings itself, so SelectCells ignores
        /// those writes instead of reselecting cells from its own output.
        /// </summary>
        bool _userSelection;

        public ExcelGrid()
        {
            InitializeComponent();
        }

        public IEnumerable<ExcelRow> Rows
        {
            get { return (IEnumerable<ExcelRow>)GetValue(RowsProperty); }
            private set { this.SetValue(RowsPropertyKey, value); }
        }

        public IEnumerable<string> Columns
        {
            get { return (IEnumerable<string>)GetValue(ColumnsProperty); }
            private set { this.SetValue(ColumnsPropertyKey, value); }
        }

        public string SheetName
        {
            get { return (string)GetValue(SheetNameProperty); }
            private set { this.SetValue(SheetNamePropertyKey, value); }
        }

        public string SelectedRange
        {
            get { return (string)GetValue(SelectedRangeProperty); }
            set { SetValue(SelectedRangeProperty, value); }
        }

        public string SelectedColumns
        {
            get { return (string)GetValue(SelectedColumnsProperty); }
            set { SetValue(SelectedColumnsProperty, value); }
        }

        public string SelectedRows
        {
            get { return (string)GetValue(SelectedRowsProperty); }
            set { SetValue(SelectedRowsProperty, value); }
        }

        /// <summary>
        /// Before the control has loaded, the grid may not have its rows and columns yet, so the
        /// selection is applied later at Loaded priority. SelectCells rereads both strings when it
        /// runs, so several queued calls end in the same selection.
        /// </summary>
        static void SelectedRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (ExcelGrid)d;
            if (ctrl.IsLoaded)
                ctrl.SelectCells();
            else
                ctrl.Dispatcher.BeginInvoke(new Action(ctrl.SelectCells), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        public bool SelectionValid
        {
            get { return (bool)GetValue(SelectionValidProperty); }
            set { SetValue(SelectionValidProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public bool WorksheetHasData
        {
            get { return (bool)GetValue(WorksheetHasDataProperty); }
            set { SetValue(WorksheetHasDataProperty, value); }
        }

        /// <summary>
        /// A DataContext that is not an ExcelSheet leaves the previous columns, rows and selection
        /// in place.
        /// </summary>
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var sheet = DataContext as ExcelSheet;
            if (sheet == null)
                return;

            dataGrid1.Columns.Clear();
            foreach (var column in sheet.Columns)
            {
                // Each grid column reads the row's Cells through the converter, using its own
                // column name. The header is that same name, which SelectCells and
                // HandleSelectedCellsChanged use to map grid columns back to sheet columns.
                var binding = new Binding("Cells") { Converter = new GetCellValueAtColumnConverter(), ConverterParameter = column };
                var dataColumn = new DataGridTextColumn { Header = column, Binding = binding };
                dataGrid1.Columns.Add(dataColumn);
            }

            Rows = sheet.Rows;
            Columns = sheet.Columns;
            SheetName = sheet.Name;
            // Selecting cells needs the grid's rows and columns to exist, so before the grid has
            // loaded the call is queued at Loaded priority.
            if (dataGrid1.IsLoaded)
                SelectAllDataIfNotEmpty();
            else
                dataGrid1.Dispatcher.BeginInvoke(new Action(SelectAllDataIfNotEmpty), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        void SelectAllDataIfNotEmpty()
        {
            // SelectAllCells raises SelectedCellsChanged, so HandleSelectedCellsChanged fills the
            // strings and SelectedRange.
            WorksheetHasData = Rows.Count() > 0;
            if (WorksheetHasData)
                dataGrid1.SelectAllCells();
            else
                ClearSelection();
        }

        void OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            HandleSelectedCellsChanged();
        }

        /// <summary>
        /// Describes the selection by its first and last cells only. For a full grid with columns A
        /// to C and ten rows, this gives "A - C", "1 - 10" and "Sheet!A1:C10". Row numbers come
        /// from ExcelRow.Row, not from the position in the grid.
        /// </summary>
        void HandleSelectedCellsChanged()
        {
            var cells = dataGrid1.SelectedCells;
            if (cells == null || cells.Count <= 0)
            {
                ClearSelection();
                return;
            }

            var firstCell = cells.First();
            var lastCell = cells.Last();

            var firstColumn = firstCell.Column.Header.ToString();
            var lastColumn = lastCell.Column.Header.ToString();
            var firstRow = ((ExcelRow)firstCell.Item).Row;
            var lastRow = ((ExcelRow)lastCell.Item).Row;

            // Without the flag, each write would call SelectCells through SelectedRangeChanged and
            // rebuild the selection from text just derived from it.
            _userSelection = true;
            SelectedColumns = string.Format("{0} - {1}", firstColumn, lastColumn);
            SelectedRows = string.Format("{0} - {1}", firstRow, lastRow);
            _userSelection = false;

            SetSelectedRange(firstRow, lastRow, firstColumn, lastColumn);
            SelectionValid = true;
        }

        void ClearSelection()
        {
            _userSelection = true;
            SelectedColumns = string.Empty;
            SelectedRows = string.Empty;
            SelectedRange = string.Empty;
            _userSelection = false;
            SelectionValid = false;
        }

        /// <summary>
        /// Swallowing every mouse press while Ctrl is held keeps the grid from adding separate
        /// cells to the selection. The first/last summary above can only describe one contiguous
        /// block.
        /// </summary>
        private void dataGrid1_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
                e.Handled = true;
        }

        /// <summary>
        /// Applies the typed SelectedColumns and SelectedRows to the grid. It returns with no
        /// change in these cases: while this class is writing those strings, when either string is
        /// empty, when no rows are loaded, or when either text fails to parse.
        /// </summary>
        void SelectCells()
        {
            if (_userSelection || string.IsNullOrEmpty(SelectedRows) || string.IsNullOrEmpty(SelectedColumns))
                return;
            if (Rows.Count() == 0)
                return;

            string firstColumn, lastColumn;
            var columnsRule = new ColumnsValidationRule();
            if (!columnsRule.GetFirstLastColumns(SelectedColumns, out firstColumn, out lastColumn))
                return;

            // GetFirstLastColumns() will get the column name, even if the column name has no matching column in the file
            // Fail safe: use "smaller" of computed column name and the last column in the file
            firstColumn = ExcelReader.MinColumn(firstColumn, Columns.Last());
            lastColumn = ExcelReader.MinColumn(lastColumn, Columns.Last());

            int firstRow, lastRow;
            var rowRule = new RowsValidationRule();
            if (!rowRule.GetFirstLastRows(SelectedRows, out firstRow, out lastRow))
                return;

            // GetFirstLastRow() will get the row, even if the given row is outside the range of rows in the file
            // Fail safe: use "smaller" of computed row and the last row in the file
            firstRow = Math.Min(firstRow, Rows.Count());
            // Example with four rows loaded: "3 - 9" becomes rows 3 to 4, and "7 - 9" becomes 4 to
            // 4, because both ends are lowered to the row count.
            lastRow = Math.Min(lastRow, Rows.Count());

            // The handler is detached so that the intermediate changes do not each rewrite the
            // strings; finally reattaches it even if both selection paths throw.
            dataGrid1.SelectedCellsChanged -= OnSelectedCellsChanged;
            try
            {
                dataGrid1.SelectedCells.Clear();

                // use reflection to call internal AddRegion() method of datagrid.CellInfoCollection
                try
                {
                    // A header with no match makes First throw, which sends control to the slower
                    // path below.
                    var dataGridFirstColumn = dataGrid1.Columns.First(c => (string)c.Header == firstColumn);
                    var firstColumnIndex = dataGrid1.Columns.IndexOf(dataGridFirstColumn);
                    var dataGridLastColumn = dataGrid1.Columns.First(c => (string)c.Header == lastColumn);
                    var lastColumnIndex = dataGrid1.Columns.IndexOf(dataGridLastColumn);

                    // Column indexes are positions in dataGrid1.Columns; rows are still 1-based
                    // here and are converted inside InvokeAddRegion.
                    InvokeAddRegion(dataGrid1, firstRow, lastRow, firstColumnIndex, lastColumnIndex);
                }
                catch
                {
                    // or do it slowly...

                    var excelRows = Rows.ToList();

                    // Adds one cell per row and column name, stepping through names with
                    // ExcelReader.GetNextColumn; excelRows is indexed with iRow - 1 because row
                    // numbers start at 1.
                    for (var iRow = firstRow; iRow <= lastRow; iRow++)
                    {
                        for (var column = firstColumn; ExcelReader.CompareColumn(column, lastColumn) <= 0; column = ExcelReader.GetNextColumn(column))
                        {
                            var col1 = column;
                            var excelRow = excelRows[iRow - 1];
                            var dataGridColumn = dataGrid1.Columns.First(c => (string)c.Header == col1);
                            dataGrid1.SelectedCells.Add(new DataGridCellInfo(excelRow, dataGridColumn));
                        }
                    }
                }
            }
            finally
            {
                dataGrid1.SelectedCellsChanged += OnSelectedCellsChanged;
            }
            // Because the handler was detached, the strings, SelectedRange and SelectionValid are
            // recomputed afterwards from the resulting selection. This also rewrites the typed
            // text in "X - Y" form; for example, "3-9" over four rows becomes "3 - 4".
            Dispatcher.BeginInvoke(new Action(HandleSelectedCellsChanged));
        }

        // The call in the "catch" above is very very slow with the DataGrid control on .NET 3.5
        // The following code comes from:
        // http://www.codeproject.com/Articles/36524/Select-a-Multiple-Cell-Range-in-a-WPF-Data-Grid-Co
        internal static void InvokeAddRegion(DataGrid dataGrid, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            // Calls the collection's non-public AddRegion through reflection. If the method is not
            // found, methodInfo is null and Invoke throws, and SelectCells catches that to add
            // cells one by one instead. Example: rows 3 to 4 with column indexes 1 to 2 pass (2,
            // 1, 2, 2).
            var cellsType = dataGrid.SelectedCells.GetType();
            var methodInfo = cellsType.GetMethod("AddRegion", BindingFlags.Instance | BindingFlags.NonPublic);
            // addrefion(int firstrow, int firstcolumn, int rowcount, int columncount)
            // will call add in a double for loop which is working but also very slow
            methodInfo.Invoke(dataGrid.SelectedCells, new object[] { firstRow - 1, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1 });
        }

        /// <summary>
        /// Example: SheetName "Data", columns A to C and rows 1 to 10 give "Data!A1:C10".
        /// </summary>
        private void SetSelectedRange(int firstRow, int lastRow, string firstColumn, string lastColumn)
        {
            // can't use Mathcad path syntax here, because the derived property also needs to be refreshed
            SelectedRange = string.Format("{0}!{1}{2}:{3}{4}", SheetName, firstColumn, firstRow, lastColumn, lastRow);
        }
    }
}
