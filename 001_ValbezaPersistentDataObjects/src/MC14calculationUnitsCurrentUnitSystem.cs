namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14calculationUnitsCurrentUnitSystem {
        
        private MC14unitSystemType nameField;
        
        private bool customizedField;
        
        public MC14calculationUnitsCurrentUnitSystem() {
            this.customizedField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14unitSystemType name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool customized {
            get {
                return this.customizedField;
            }
            set {
                this.customizedField = value;
            }
        }
    }
}
