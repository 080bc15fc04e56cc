using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    /// <summary>One sheet: its name, the letters of its used columns and its rows.</summary>
    public class ExcelSheet
    {
        public ExcelSheet(string name, IList<string> columns, IList<ExcelRow> rows)
        {
            Name = name;
            Columns = columns;
            Rows = rows;
        }

        public string Name { get; private set; }

        public IList<string> Columns { get; private set; }

        public IList<ExcelRow> Rows { get; private set; }
    }
}
