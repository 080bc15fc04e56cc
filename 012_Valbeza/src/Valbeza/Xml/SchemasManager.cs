/*
 * Loads the calculation10 and presentation10 XSD files from the assembly's embedded resources on
 * first access, keeps them in a static list, and returns the first SchemaData that a caller's
 * predicate accepts.
 */
namespace Valbeza.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>The schemas that parts are checked against, shipped in schema/ as resources.</summary>
    public static class SchemasManager
    {
        public const string Calculation10 = "calculation10";
        public const string Presentation10 = "presentation10";

        public class SchemaData
        {
            public string SchemaName { get; set; }
            public XmlSchema Schema { get; set; }
        }

        private static List<SchemaData> _schemas;

        private static IEnumerable<SchemaData> Schemas
        {
            get { return _schemas ?? (_schemas = new[] { Calculation10, Presentation10 }.Select(Load).ToList()); }
        }

        public static SchemaData GetSchemaData(Func<SchemaData, bool> predicate)
        {
            // Null when no schema matches.
            return Schemas.FirstOrDefault(predicate);
        }

        private static SchemaData Load(string name)
        {
            // Resource names are Valbeza.Xml.Schemas. followed by the name and .xsd; a missing
            // resource gives a null stream, and XmlReader.Create throws on it.
            using (var stream = typeof(SchemasManager).Assembly.GetManifestResourceStream("Valbeza.Xml.Schemas." + name + ".xsd"))
            using (var reader = XmlReader.Create(stream))
                return new SchemaData { SchemaName = name, Schema = XmlSchema.Read(reader, null) };
        }
    }
}
