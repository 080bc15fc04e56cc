namespace Valbeza.PersistentDataObjects
{
    using System.Xml;

    /// <summary>
    /// The ImportWizard based off of a given number format.
    /// </summary>
    public interface IMathcad14ImportWizard
    {
        /// <summary>
        /// OutputExpression is the <m:math> expression that contains the referenced variable.
        /// This must be present.
        /// </summary>
        XmlElement OutputExpression { get; }

        /// <summary>
        /// The file name of the file resource on disk.
        /// This can be a full URI or a partial path to a file.
        /// This must be present.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// The file format of the File I/O resource.
        /// This can have any value.
        /// </summary>
        Mathcad14ComponentImportWizardFileFormat FileFormat { get; }

        /// <summary>
        /// Whether the I/O component is to reference with a link.
        /// </summary>
        bool UseRelativePath { get; }

        /// <summary>
        /// Whether the I/O component is to display a icon.
        /// </summary>
        bool DisplayAsIcon { get; }

        /// <summary>
        /// The number format that the file I/O uses.
        /// This holds all of the fields necissary to create a NumberFormat object.
        /// </summary>
        IMathcad14ResultFormat NumberFormat { get; }

        /// <summary>
        /// The character or characters the ImportWizard is to use to delimit fields.
        /// </summary>
        Mathcad14ComponentDelimiter Delimiter { get; }

         /// <summary>
         /// This property holds that information about a custom delimiter.
         /// WARNING:
         /// This property must be null or have an empty string unless the <see cref="Delimiter"/> field is 
         /// set to Mathcad14ComponentDelimiter.Custom.
         /// </summary>
        string CustomDelimiter { get; }

        /// <summary>
        /// If the Delimiter is set to space, this value determines how many spaces the delimiter represents.
        /// This must have a minimum value of 1.
        /// </summary>
        uint StartingRow { get; }

        /// <summary>
        /// Specifies the number of rows to not to be included from the end of the file.
        /// This must have a min value of 0.
        /// </summary>
        uint FooterRows { get; }

        /// <summary>
        /// Specifies whether blank spaces within the data will be represented as the missing value placeholder derivative,
        /// convert them to an early terminator, or not replace them with any particular value.
        /// </summary>
        Mathcad14ComponentBlank BlankRows { get; }

        /// <summary>
        /// Specifies whether blank spaces within the data will be represented as the missing value placeholder derivative,
        /// convert them to an early terminator, or not replace them with any particular value.
        /// </summary>
        Mathcad14ComponentBlank BlankColumns { get; }

        /// <summary>
        /// Specifies the width of the imported columns
        /// </summary>
        string ColumnWidths { get; }

        /// <summary>
        /// Encloses string data in the spreadsheet if it contains delimiters
        /// </summary>
        Mathcad14ComponentTextQualifier TextQualifier { get; }

        /// <summary>
        /// Specifies how to interpret the decimal symbol
        /// </summary>
        Mathcad14ComponentDecimalSymbol DecimalSymbol { get; }

        /// <summary>
        /// Specifies how to interpret the thousands separator
        /// </summary>
        Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; }

        /// <summary>
        /// Indicates whether to use NAN to replace any missing value when the value is numeric. This is disabled if the file type is not text.
        /// </summary>
        Mathcad14ComponentMissingValue MissingValue { get; }

        
        /// <summary>
        /// Specifies the columns from the excel source file to include.
        /// Excel format only.
        /// </summary>
        string ExcelDataRange { get; }

        /// <summary>
        /// Specifies the worksheet from the excel source file to include.
        /// Excel format only.
        /// </summary>
#pragma warning disable 108
        int WorksheetNumber { get; }
#pragma warning restore 108

        /// <summary>
        /// Specifies the worksheet from the excel source file to include.
        /// Excel format only.
        /// </summary>
        string Worksheet { get; }

        /// <summary>
        /// Specifies whether to use single or double precision when reading from a binary file. 
        /// Binary format only.
        /// </summary>
        Mathcad14ComponentBinaryDataType BinaryDataType { get; }

        /// <summary>
        /// Specifies whether to interpret bytes from the input file as Big (Most Significant Bit (MSB) first) or Little Endian (Least Significant Bit (LSB) first).
        /// Binary format only.
        /// </summary>
        Mathcad14ComponentBinaryEndian Endian { get; }

        /// <summary>
        /// Specifies how many columns to read before advancing a row.
        /// Binary format only.
        /// </summary>
        uint Columns { get; }

        /// <summary>
        /// Specifies the number of data elements (integers or floating point numbers) to skip over before reading in the file. 
        /// Binary format only.
        /// </summary>
        uint Skip { get; }

        /// <summary>
        /// Specifies the rows to read from the file.
        /// Binary format only.
        /// </summary>
        string RowsRange { get; }

        /// <summary>
        /// Specifies the columns to read from the file.
        /// Binary format only.
        /// </summary>
        string ColumnsRange { get; }
    }
}
