namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatTypeMatrix : IMathcad14MatrixFormat {
        
        private MC14matrixDisplayStyleType displaystyleField;
        
        private bool expandnestedarraysField;
        
        public MC14resultFormatTypeMatrix() {
            this.displaystyleField = MC14matrixDisplayStyleType.auto;
            this.expandnestedarraysField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("display-style")]
        [System.ComponentModel.DefaultValueAttribute(MC14matrixDisplayStyleType.auto)]
        public MC14matrixDisplayStyleType displaystyle {
            get {
                return this.displaystyleField;
            }
            set {
                this.displaystyleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("expand-nested-arrays")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool expandnestedarrays {
            get {
                return this.expandnestedarraysField;
            }
            set {
                this.expandnestedarraysField = value;
            }
        }

        public string DisplayStyle { get { return displaystyle.ToString(); } }
        public bool IsExpandedNestedArrays { get { return expandnestedarrays; } }
    }
}
