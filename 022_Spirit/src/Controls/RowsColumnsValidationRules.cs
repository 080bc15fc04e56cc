/*
 * Validation rules that parse a row range such as "3 - 5", or a column range such as "b-d", and
 * either return a ValidationResult or hand back the two ends. The generic base matches the text
 * against each subclass's regex and pulls out the named first and last groups. Each subclass then
 * converts and checks those groups. ExcelGrid.SelectCells calls the public Get methods directly
 * instead of Validate.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Valbeza.Controls.Core.Excel;

namespace Spirit.Controls
{
    public abstract class ColumnsRowsValidationRule<TArg> : ValidationRule
    {
        /// <summary>
        /// Group names shared by both regexes and read back in GetFirstLastRowsOrColumns.
        /// </summary>
        protected const string FirstMatchExpr = "first";
        protected const string LastMatchExpr = "last";

        protected abstract Regex Format { get; }
        protected abstract string ErrorString { get; }
        protected abstract bool TryParseFirstLastRowsOrColumns(string firstArg, string lastArg, out TArg firstObj, out TArg lastObj);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            TArg firstObj, lastObj;
            if (!GetFirstLastRowsOrColumns((string)value, out firstObj, out lastObj))
            {
                return new ValidationResult(false, ErrorString);
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// When the optional second part is absent, the last group did not take part and Result
        /// returns an empty string for it, which each subclass treats as a single row or column.
        /// When the text does not match, the outputs stay at their defaults. A null string makes
        /// Regex.Match throw.
        /// </summary>
        protected bool GetFirstLastRowsOrColumns(string value, out TArg firstRowOrColumn, out TArg lastRowOrColumn)
        {
            firstRowOrColumn = default(TArg);
            lastRowOrColumn = default(TArg);
            var match = Format.Match(value);
            bool success = match.Success;
            if (success)
            {
                var first = match.Result("${" + FirstMatchExpr + "}");
                var last = match.Result("${" + LastMatchExpr + "}");
                success = TryParseFirstLastRowsOrColumns(first, last, out firstRowOrColumn, out lastRowOrColumn);
            }

            return success;
        }
    }

    public class RowsValidationRule : ColumnsRowsValidationRule<int>
    {
        /// <summary>
        /// Accepts digits, optionally followed by a dash and more digits, with surrounding
        /// whitespace; text such as "3-" or "a" does not match.
        /// </summary>
        static readonly Regex _rowsFormat = new Regex(@"^\s*(?<" + FirstMatchExpr + @">[0-9]+)\s*($|-\s*(?<" + LastMatchExpr + @">[0-9]+)\s*$)");

        /// <summary>
        /// The message is read once, on first use of the class, from the resources of a newly
        /// created ExcelGrid.
        /// </summary>
        static readonly string _errorStringRows = new ExcelGrid().Resources["Valbeza.Controls.Core.ExcelGrid.RowsError"].ToString();
        protected override Regex Format { get { return _rowsFormat; } }
        protected override string ErrorString { get { return _errorStringRows; } }

        public bool GetFirstLastRows(string value, out int firstRow, out int lastRow)
        {
            return GetFirstLastRowsOrColumns(value, out firstRow, out lastRow);
        }

        /// <summary>
        /// Examples: "3 - 5" gives (3, 5) and is valid, and "7" gives (7, 7); "5 - 3" and "0" are
        /// invalid. A first number too large for Int32 fails, while a too-large last number falls
        /// back to the first.
        /// </summary>
        protected override bool TryParseFirstLastRowsOrColumns(string firstArg, string lastArg, out int firstRow, out int lastRow)
        {
            var successfulParseFirst = Int32.TryParse(firstArg, out firstRow);
            var successfulParseLast = Int32.TryParse(lastArg, out lastRow);
            if (!successfulParseLast && successfulParseFirst)
                lastRow = firstRow;

            return successfulParseFirst && lastRow >= firstRow && firstRow > 0;
        }
    }

    public class ColumnsValidationRule : ColumnsRowsValidationRule<string>
    {
        static readonly Regex _columnsFormat = new Regex(@"^\s*(?<" + FirstMatchExpr + @">[a-zA-Z]+)\s*($|-\s*(?<" + LastMatchExpr + @">[a-zA-Z]+)\s*$)");

        static readonly string _errorStringColumns = new ExcelGrid().Resources["Valbeza.Controls.Core.ExcelGrid.ColumnsError"].ToString();
        protected override Regex Format { get { return _columnsFormat; } }
        protected override string ErrorString { get { return _errorStringColumns; } }

        public bool GetFirstLastColumns(string value, out string firstColumn, out string lastColumn)
        {
            return GetFirstLastRowsOrColumns(value, out firstColumn, out lastColumn);
        }

        /// <summary>
        /// Both ends are upper-cased and a missing end repeats the first, so "b" gives ("B", "B").
        /// The range is valid when ExcelReader.CompareColumn finds that the last end is not before
        /// the first.
        /// </summary>
        protected override bool TryParseFirstLastRowsOrColumns(string firstArg, string lastArg, out string firstColumn, out string lastColumn)
        {
            firstColumn = firstArg.ToUpper();
            lastColumn = string.IsNullOrEmpty(lastArg) ? firstColumn : lastArg.ToUpper();
            return ExcelReader.CompareColumn(lastColumn, firstColumn) >= 0;
        }
    }
}
