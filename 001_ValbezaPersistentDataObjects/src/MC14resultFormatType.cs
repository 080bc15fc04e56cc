namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatType {
        
        const string _rootAttributeName = "results";

        private object itemField;
        
        private MC14resultFormatTypeMatrix matrixField;
        
        private MC14resultFormatTypeUnit unitField;
        
        private MC14resultFormatTypeTable tableField;
        
        private bool numericonlyField;
        
        public MC14resultFormatType() {
            this.numericonlyField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute("engineering", typeof(MC14resultFormatEngineeringType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("decimal", typeof(MC14resultFormatDecimalType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("general", typeof(MC14resultFormatTypeGeneral), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("fraction", typeof(MC14resultFormatFractionType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("scientific", typeof(MC14resultFormatScientificType), Order=0)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MC14resultFormatTypeMatrix matrix {
            get {
                return this.matrixField;
            }
            set {
                this.matrixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public MC14resultFormatTypeUnit unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public MC14resultFormatTypeTable table {
            get {
                return this.tableField;
            }
            set {
                this.tableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("numeric-only")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool numericonly {
            get {
                return this.numericonlyField;
            }
            set {
                this.numericonlyField = value;
            }
        }

        private static System.Xml.Serialization.XmlSerializer _xmlSerializer;

        private static readonly System.Type _typeOfThis = typeof(MC14resultFormatType);

        public static System.Xml.Serialization.XmlSerializer XmlSerializer {
            get {
                if (_xmlSerializer == null) {
                    using (Valbeza.Xml.XmlSerializerCreationWrapper creatorBlock = new Valbeza.Xml.XmlSerializerCreationWrapper()) {
                        _xmlSerializer = new System.Xml.Serialization.XmlSerializer(_typeOfThis, new System.Xml.Serialization.XmlRootAttribute(_rootAttributeName) { Namespace = "http://schemas.selnozo.com/worksheet30" });
                    }
                }
                return _xmlSerializer;
            }
        }
    }
}
