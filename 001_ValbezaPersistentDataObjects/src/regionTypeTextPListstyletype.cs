namespace Valbeza.PersistentDataObjects
{

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.mathsoft.com/worksheet30")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  public enum regionTypeTextPListstyletype
  {
    /// <remarks/>
    inherit,

    /// <remarks/>
    none,

    /// <remarks/>
    disc,

    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("decimal")]
    @decimal,
  }
}
