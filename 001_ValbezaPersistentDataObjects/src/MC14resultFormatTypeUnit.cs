namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatTypeUnit : IMathcad14UnitFormat {
        
        private bool formatunitsField;
        
        private bool simplifyunitsField;
        
        private bool fractionalunitexponentField;
        
        public MC14resultFormatTypeUnit() {
            this.formatunitsField = true;
            this.simplifyunitsField = true;
            this.fractionalunitexponentField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("format-units")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool formatunits {
            get {
                return this.formatunitsField;
            }
            set {
                this.formatunitsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("simplify-units")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool simplifyunits {
            get {
                return this.simplifyunitsField;
            }
            set {
                this.simplifyunitsField = value;
            }
        }
        
        /// <summary>
        /// format the fractional units exponent
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("fractional-unit-exponent")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool fractionalunitexponent {
            get {
                return this.fractionalunitexponentField;
            }
            set {
                this.fractionalunitexponentField = value;
            }
        }

        public bool IsFormatUnits { get { return formatunits; } }
        public bool IsSimplifyUnits { get { return simplifyunits; } }
        public bool IsFractionalUnitExponent { get { return fractionalunitexponent; } }
    }
}
