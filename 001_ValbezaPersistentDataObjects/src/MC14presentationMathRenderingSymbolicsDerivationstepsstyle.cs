namespace Valbeza.PersistentDataObjects
{
  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.mathsoft.com/worksheet30")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  public enum MC14presentationMathRenderingSymbolicsDerivationstepsstyle
  {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("vertical-insert")]
    verticalinsert,

    /// <remarks/>
    vertical,

    /// <remarks/>
    horizontal,
  }
}
