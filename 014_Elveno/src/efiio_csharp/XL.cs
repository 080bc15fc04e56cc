/*
 * Moves a matrix into or out of an Excel workbook through NPOI. where parses the options into a
 * sheet name and the zero-based first and last row and column, with -1 marking an open end. open
 * loads an existing workbook or, for writing only, makes a new one whose kind follows the .xls
 * extension. writeExcel fills cells from the start cell and rewrites the whole file; readExcel
 * reads either the given rectangle or the used block from the start cell, turning cells into
 * numbers, strings or NaN.
 */
using System;
using System.IO;
using Mcd;
using Mpl.Run;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace efiio_csharp
{
	/// <summary>
	/// Excel workbooks through NPOI: .xls (BIFF) and .xlsx/.xlsm. The options name where the data
	/// goes or comes from: "Sheet!B2", "B2" or "Sheet" (the first sheet and cell A1 when absent),
	/// or for reading a range, "Sheet!B2:D7"; errors in them are raised at argument 3.
	/// </summary>
	public static class XL
	{
		private static void where(string options, out string sheet, out int row, out int col, out int lastRow, out int lastCol)
		{
			sheet = null;
			row = col = 0;
			lastRow = lastCol = -1;
			if (string.IsNullOrEmpty(options))
			{
				return;
			}
			// The last '!' separates the cell, so a sheet name containing '!' stays whole. Single
			// quotes around the sheet name are trimmed off.
			int bang = options.LastIndexOf('!');
			string cell = bang >= 0 ? options.Substring(bang + 1) : options;
			sheet = bang >= 0 ? options.Substring(0, bang).Trim('\'') : null;
			if (System.Text.RegularExpressions.Regex.IsMatch(cell, "^\\$?[A-Za-z]{1,3}\\$?[0-9]+(:\\$?[A-Za-z]{1,3}\\$?[0-9]+)?$"))
			{
				string[] ends = cell.Split(':');
				CellReference a = new CellReference(ends[0]), b = new CellReference(ends[ends.Length - 1]);
				// Min and max make "D7:B2" mean the same as "B2:D7": rows 1..6 and columns 1..3,
				// zero-based.
				row = Math.Min(a.Row, b.Row);
				col = Math.Min(a.Col, b.Col);
				lastRow = ends.Length > 1 ? Math.Max(a.Row, b.Row) : -1;
				lastCol = ends.Length > 1 ? Math.Max(a.Col, b.Col) : -1;
			}
			else if (bang < 0)
			{
				// Text without '!' that is not a cell names a sheet, starting at A1; for example,
				// "Data". Text such as "Sheet!Data" is rejected at argument 3.
				sheet = cell;
			}
			else
			{
				AppException.Raise("must be a cell such as B2", 3u);
			}
		}

		private static IWorkbook open(string path, bool create)
		{
			if (File.Exists(path))
			{
				using (FileStream fs = File.OpenRead(path))
				{
					// WorkbookFactory picks the format from the file's content, and the stream is
					// closed once the workbook is built.
					return WorkbookFactory.Create(fs);
				}
			}
			if (!create)
			{
				AppException.Raise("could not find file " + path, 1u);
			}
			// A new workbook is BIFF only for .xls; any other name gets an XSSF workbook.
			return path.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
		}

		public static object writeExcel(string file, string options, MatVal m, string cwd)
		{
			string path = string.IsNullOrEmpty(cwd) ? file : Path.Combine(cwd, file);
			string name;
			int r0, c0, r1;
			where(options, out name, out r0, out c0, out r1, out _);
			// Writing takes a single start cell, so any range is rejected.
			if (r1 >= 0)
			{
				AppException.Raise("must be a cell such as B2", 3u);
			}
			IWorkbook wb = open(path, true);
			// With no name, the first sheet is used, or "Sheet1" is created in an empty workbook.
			// A named sheet that is missing is created.
			ISheet sheet = name == null ? (wb.NumberOfSheets > 0 ? wb.GetSheetAt(0) : wb.CreateSheet("Sheet1")) : wb.GetSheet(name) ?? wb.CreateSheet(name);
			for (int r = 0; r < m.Rows; r++)
			{
				// Existing rows and cells are reused, so content outside the matrix's rectangle
				// survives the rewrite.
				IRow row = sheet.GetRow(r0 + r) ?? sheet.CreateRow(r0 + r);
				for (int c = 0; c < m.Cols; c++)
				{
					ICell cell = row.GetCell(c0 + c) ?? row.CreateCell(c0 + c);
					object v = m.get(r, c);
					NumVal n = v as NumVal;
					if ((object)n != null && n.Data.ip != 0)
					{
						// Complex values are rejected at argument 2, the matrix argument.
						AppException.Raise("a complex number cannot be written to a workbook", 2u);
					}
					if ((object)n != null)
					{
						cell.SetCellValue(n.Data.rp);
					}
					else if (v is StrVal)
					{
						cell.SetCellValue(((StrVal)v).m_string);
					}
					else
					{
						AppException.Raise("must be string scalar or array", 2u);
					}
				}
			}
			// File.Create truncates the file, and the whole workbook, including untouched sheets,
			// is written back.
			using (FileStream fs = File.Create(path))
			{
				wb.Write(fs);
			}
			return m;
		}

		/// <summary>The options' range, or the used block of the sheet from the options' cell on; empty cells read NaN.</summary>
		public static MatVal readExcel(string file, string options, string cwd)
		{
			string path = string.IsNullOrEmpty(cwd) ? file : Path.Combine(cwd, file);
			string name;
			int r0, c0, r1, c1;
			where(options, out name, out r0, out c0, out r1, out c1);
			IWorkbook wb = open(path, false);
			ISheet sheet = name == null ? wb.GetSheetAt(0) : wb.GetSheet(name);
			if (sheet == null)
			{
				AppException.Raise("the workbook has no sheet " + name, 3u);
			}
			// A range fixes the size. Otherwise LastRowNum, the zero-based index of the last row,
			// sets the count: r0=1 and LastRowNum=6 give 6 rows, and a start below the last row
			// gives 0.
			int rows = r1 >= 0 ? r1 - r0 + 1 : Math.Max(0, sheet.LastRowNum - r0 + 1), cols = r1 >= 0 ? c1 - c0 + 1 : 0;
			for (int r = r0; r1 < 0 && r <= sheet.LastRowNum; r++)
			{
				IRow row = sheet.GetRow(r);
				if (row != null)
				{
					// LastCellNum is one past the last cell's index, so with cells A..D it is 4,
					// and c0=1 gives 3 columns.
					cols = Math.Max(cols, row.LastCellNum - c0);
				}
			}
			MatVal m = new MatVal(rows, Math.Max(cols, 0));
			for (int r = 0; r < m.Rows; r++)
			{
				IRow row = sheet.GetRow(r0 + r);
				for (int c = 0; c < m.Cols; c++)
				{
					ICell cell = row == null ? null : row.GetCell(c0 + c);
					// A formula cell is read by the type of its cached result.
					CellType t = cell == null ? CellType.Blank : cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
					if (t == CellType.Numeric)
					{
						m.set_real(r, c, cell.NumericCellValue);
					}
					else if (t == CellType.Boolean)
					{
						m.set_real(r, c, cell.BooleanCellValue ? 1 : 0);
					}
					else if (t == CellType.String && cell.StringCellValue.Length > 0)
					{
						m.set(r, c, new StrVal(cell.StringCellValue));
					}
					else
					{
						// Blanks, empty strings and any other cell type read as NaN.
						m.set_real(r, c, double.NaN);
					}
				}
			}
			return m;
		}
	}
}
