namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14customDerivedUnitType {
        
        private string unitnameField;
        
        private string quantitynameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("unit-name")]
        public string unitname {
            get {
                return this.unitnameField;
            }
            set {
                this.unitnameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("quantity-name")]
        public string quantityname {
            get {
                return this.quantitynameField;
            }
            set {
                this.quantitynameField = value;
            }
        }
    }
}
