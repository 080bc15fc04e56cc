namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14calculationUnits {
        
        private MC14calculationUnitsCurrentUnitSystem currentUnitSystemField;
        
        private MC14calculationUnitsCustomUnitSystem customUnitSystemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14calculationUnitsCurrentUnitSystem currentUnitSystem {
            get {
                return this.currentUnitSystemField;
            }
            set {
                this.currentUnitSystemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MC14calculationUnitsCustomUnitSystem customUnitSystem {
            get {
                return this.customUnitSystemField;
            }
            set {
                this.customUnitSystemField = value;
            }
        }
    }
}
