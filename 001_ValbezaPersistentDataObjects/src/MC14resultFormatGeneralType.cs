namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatGeneralType : IMathcad14NumberFormat {
        
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;
        
        private bool showtrailingzerosField;
        
        private bool useengineeringformatField;
        
        private string exponentialthresholdField;
        
        public MC14resultFormatGeneralType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useengineeringformatField = false;
            this.exponentialthresholdField = "3";
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14RadixType.dec)]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("use-engineering-format")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool useengineeringformat {
            get {
                return this.useengineeringformatField;
            }
            set {
                this.useengineeringformatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("exponential-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string exponentialthreshold {
            get {
                return this.exponentialthresholdField;
            }
            set {
                this.exponentialthresholdField = value;
            }
        }
        public Mathcad14NumberFormatNotation NumberFormatNotation { get { return Mathcad14NumberFormatNotation.General; } }
        public bool ShowTrailingZeros { get { return showtrailingzeros; } }
        public uint Precision      // Number of digits after the decimal point.
            { get { return uint.Parse(this.precision); } }
        public uint ExponentialThreshold { get { return (uint) int.Parse(this.exponentialthreshold); } }
        public bool ShowExponentsInEngineeringFormat { get { return this.useengineeringformat; } }
        public bool ShowExponentsAsE { get { throw new System.NotSupportedException(); } }
        public uint FractionPrecision { get { throw new System.NotSupportedException(); } }
        public bool UseMixedNumbers { get { throw new System.NotSupportedException(); } }
        public bool IsNumericOnly { get { throw new System.NotSupportedException(); } }
        public string Radix { get { throw new System.NotSupportedException(); } }

        /// <summary>
        /// Gets the string to be used to denote what j or i will be displayed as.
        /// </summary>
        public string Imaginary { get { return this.imaginaryvalue.ToString(); } }
        public uint ZeroThreshold { get { throw new System.NotSupportedException(); } }
        public uint ComplexThreshold { get { throw new System.NotSupportedException(); } }
        public string DisplayStyle { get { throw new System.NotSupportedException(); } }
        public bool IsExpandedNestedArrays { get { throw new System.NotSupportedException(); } }
        public bool IsFormatUnits { get { throw new System.NotSupportedException(); } }
        public bool IsSimplifyUnits { get { throw new System.NotSupportedException(); } }
        public bool IsFractionalUnitExponent { get { throw new System.NotSupportedException(); } }
    }
}
