using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    /// <summary>One row of a sheet: its 1-based number and its cells' text by column letter (empty cells left out).</summary>
    public class ExcelRow
    {
        public ExcelRow(int row, IDictionary<string, string> cells)
        {
            Row = row;
            Cells = cells;
        }

        public int Row { get; private set; }

        public IDictionary<string, string> Cells { get; private set; }
    }
}
