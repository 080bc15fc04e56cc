namespace Valbeza.PersistentDataObjects
{

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.mathsoft.com/worksheet30")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  public enum MC14calculationUnitsCustomUnitSystemBaseunitsystem
  {
    
    /// <remarks/>
    si,

    /// <remarks/>
    mks,

    /// <remarks/>
    cgs,

    /// <remarks/>
    us,
  }
}
