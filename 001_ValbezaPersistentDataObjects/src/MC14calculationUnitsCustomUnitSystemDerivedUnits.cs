namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14calculationUnitsCustomUnitSystemDerivedUnits {
        
        private MC14customDerivedUnitType[] unitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("unit", Order=0)]
        public MC14customDerivedUnitType[] unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
    }
}
