/*
 * Loads a CSV file through ExcelReader and checks the sheet that the import grid uses. Columns are
 * lettered from A, rows are numbered from 1, and empty cells are left out of each row's cell map.
 * The test also checks the static column-letter helpers.
 */
using System.IO;
using System.Linq;
using Valbeza.Controls.Core.Excel;
using Xunit;

public class ExcelReaderTests
{
	[Fact]
	public void LoadedSheetHasLetteredColumnsAndNumberedRowsForTheImportGrid()
	{
		var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
		// The third line has three fields with an empty middle one, so C becomes the last column
		// and B is missing from that row.
		File.WriteAllText(file, "x,y\n1,2.5\n3,,7\n");
		var reader = new ExcelReader();
		reader.LoadExcelBook(file);

		var sheet = reader.WorkBook.Sheets.Single();
		Assert.Equal(new[] { "A", "B", "C" }, sheet.Columns);
		Assert.Equal(new[] { 1, 2, 3 }, sheet.Rows.Select(r => r.Row));
		Assert.Equal("2.5", sheet.Rows[1].Cells["B"]);
		Assert.Equal("7", sheet.Rows[2].Cells["C"]);
		Assert.False(sheet.Rows[2].Cells.ContainsKey("B"));
		// ExcelGrid walks a selected range column by column, clamped to the sheet's last column.
		Assert.Equal("AA", ExcelReader.GetNextColumn("Z"));
		// MinColumn picks C over AB, because C comes first.
		Assert.Equal("C", ExcelReader.MinColumn("AB", sheet.Columns.Last()));
		// Ordering is by column position, not by plain text: ordinal comparison would put "AA"
		// before "b".
		Assert.True(ExcelReader.CompareColumn("AA", "b") > 0);
	}
}
