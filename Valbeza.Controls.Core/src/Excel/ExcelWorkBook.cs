using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    /// <summary>The sheets of a workbook that ExcelReader loaded, in the workbook's order.</summary>
    public class ExcelWorkBook
    {
        public ExcelWorkBook(IList<ExcelSheet> sheets)
        {
            Sheets = sheets;
        }

        public IList<ExcelSheet> Sheets { get; private set; }
    }
}
