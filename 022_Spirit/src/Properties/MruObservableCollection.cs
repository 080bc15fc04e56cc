using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Spirit.MruFiles;

namespace Spirit.Properties
{
    /// <summary>
    /// A named, non-generic type gives the settings serializer a concrete type to store the MRU
    /// list as.
    /// </summary>
    [Serializable]
    // Teach the XML serializer about the other types in the object graph [MruFileItem]
    [XmlInclude(typeof(MruFileItem))]
    public class MruObservableCollection : ObservableCollection<MruFileItem>
    {
    }
}
