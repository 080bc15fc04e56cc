namespace Valbeza.PersistentDataObjects
{
    using System.Xml;

    /// <summary>
    /// Fields that file read and write components share. A row or column of -1 as the stop value is
    /// the default.
    /// </summary>
    public interface IMathcad14FileInputOutputBase
    {
        /// <summary>
        /// OutputExpression is the <m:math> expression that contains the referenced variable.
        /// This must be present.
        /// </summary>
        XmlElement OutputExpression { get; }

        /// <summary>
        /// The file format of the File I/O resource.
        /// This can have any value.
        /// </summary>
        Mathcad14ComponentInputOutputFileFormat FileFormat { get; }

        /// <summary>
        /// The file name of the file resource on disk.
        /// This can be a full URI or a partial path to a file.
        /// This must be present.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Whether the I/O component is to use a comma as the decimal separator.
        /// </summary>
        bool UseCommaAsDecimal { get; }

        /// <summary>
        /// Whether the I/O component is to use a relative path to the fileName.
        /// </summary>
        bool UseRelativePath { get; }

        /// <summary>
        /// The range into the file to export the values using the syntax for ranges in linked files.
        /// </summary>
        string DataRangeAsString { get; }

        /// <summary>
        /// The Worksheet in the file to export the values to.
        /// This doesn't make sense for all formats.
        /// This can be the null character if it doesn't make sense.
        /// </summary>
        string Worksheet { get; }

        /// <summary>
        /// The row to start exporting at.
        /// This value defaults to 0.
        /// </summary>
        int StartAtRow { get; }

        /// <summary>
        /// The row to stop exporting at.
        /// This value defaults to -1.
        /// </summary>
        int StopAtRow { get; }

        /// <summary>
        /// The column to start exporting at.
        /// This value defaults to 0.
        /// </summary>
         int StartAtColumn { get; }

        /// <summary>
        /// The column to stop exporting at.
        /// This value defaults to -1.
        /// </summary>
         int StopAtColumn { get; }
    }
}
