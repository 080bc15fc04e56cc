namespace Valbeza.PersistentDataObjects
{
  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.mathsoft.com/worksheet50")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
  public enum MC14customBaseUnitTypeQuantityname
  {
    
    /// <remarks/>
    mass,

    /// <remarks/>
    length,

    /// <remarks/>
    time,

    /// <remarks/>
    current,

    /// <remarks/>
    thermodynamic_temperature,

    /// <remarks/>
    luminous_intensity,

    /// <remarks/>
    amount_of_substance,

    /// <remarks/>
    charge,

    /// <remarks/>
    money,
  }
}
