using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace Valbeza.Controls.Core.Excel
{
    /// <summary>
    /// Reads a workbook (.xlsx, .xlsm, .xls or .csv, through ExcelDataReader) into sheets of text cells
    /// named by column letters (A, B, ..., Z, AA, ...) and 1-based rows, for the import preview.
    /// </summary>
    public class ExcelReader
    {
        public ExcelWorkBook WorkBook { get; private set; }

        public void LoadExcelBook(string fileName)
        {
            var sheets = new List<ExcelSheet>();
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase)
                       ? ExcelReaderFactory.CreateCsvReader(stream)
                       : ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<ExcelRow>();
                    var width = 0;
                    while (reader.Read())
                    {
                        var cells = new Dictionary<string, string>();
                        var column = "A";
                        for (var i = 0; i < reader.FieldCount; i++, column = GetNextColumn(column))
                        {
                            var value = reader.GetValue(i);
                            if (value == null || value as string == string.Empty)
                                continue;
                            cells[column] = Convert.ToString(value, CultureInfo.CurrentCulture);
                            width = Math.Max(width, i + 1);
                        }
                        rows.Add(new ExcelRow(rows.Count + 1, cells));
                    }
                    // Trailing rows without a value are not part of the sheet's data.
                    var used = rows.FindLastIndex(r => r.Cells.Count > 0) + 1;
                    var columns = new List<string>();
                    for (var column = "A"; columns.Count < width; column = GetNextColumn(column))
                        columns.Add(column);
                    sheets.Add(new ExcelSheet(reader.Name, columns, rows.Take(used).ToList()));
                } while (reader.NextResult());
            }
            WorkBook = new ExcelWorkBook(sheets);
        }

        /// <summary>Orders column names as the sheet does: shorter first, then alphabetically.</summary>
        public static int CompareColumn(string column1, string column2)
        {
            var byLength = column1.Length.CompareTo(column2.Length);
            return byLength != 0 ? byLength : string.CompareOrdinal(column1.ToUpperInvariant(), column2.ToUpperInvariant());
        }

        public static string MinColumn(string column1, string column2)
        {
            return CompareColumn(column1, column2) <= 0 ? column1 : column2;
        }

        /// <summary>The column after the given one: B after A, AA after Z, BA after AZ.</summary>
        public static string GetNextColumn(string column)
        {
            var letters = column.ToUpperInvariant().ToCharArray();
            for (var i = letters.Length - 1; i >= 0; i--)
            {
                if (letters[i] != 'Z')
                {
                    letters[i]++;
                    return new string(letters);
                }
                letters[i] = 'A';
            }
            return "A" + new string(letters);
        }
    }
}
