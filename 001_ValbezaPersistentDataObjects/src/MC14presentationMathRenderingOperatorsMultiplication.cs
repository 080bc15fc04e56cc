namespace Valbeza.PersistentDataObjects
{
  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.mathsoft.com/worksheet30")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  public enum MC14presentationMathRenderingOperatorsMultiplication
  {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("auto-select")]
    autoselect,

    /// <remarks/>
    dot,

    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("narrow-dot")]
    narrowdot,

    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("large-dot")]
    largedot,

    /// <remarks/>
    x,

    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("thin-space")]
    thinspace,

    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("no-space")]
    nospace,
  }
}
