namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationMathRenderingOperators {
        
        private MC14presentationMathRenderingOperatorsMultiplication multiplicationField;
        
        private MC14presentationMathRenderingOperatorsDerivative derivativeField;
        
        private MC14presentationMathRenderingOperatorsLiteralsubscript literalsubscriptField;
        
        private MC14presentationMathRenderingOperatorsDefinition definitionField;
        
        private MC14presentationMathRenderingOperatorsGlobaldefinition globaldefinitionField;
        
        private MC14presentationMathRenderingOperatorsLocaldefinition localdefinitionField;
        
        private MC14presentationMathRenderingOperatorsEquality equalityField;
        
        private MC14presentationMathRenderingOperatorsSymbolicevaluation symbolicevaluationField;
        
        public MC14presentationMathRenderingOperators() {
            this.multiplicationField = MC14presentationMathRenderingOperatorsMultiplication.narrowdot;
            this.derivativeField = MC14presentationMathRenderingOperatorsDerivative.derivative;
            this.literalsubscriptField = MC14presentationMathRenderingOperatorsLiteralsubscript.large;
            this.definitionField = MC14presentationMathRenderingOperatorsDefinition.colonequal;
            this.globaldefinitionField = MC14presentationMathRenderingOperatorsGlobaldefinition.tripleequal;
            this.localdefinitionField = MC14presentationMathRenderingOperatorsLocaldefinition.leftarrow;
            this.equalityField = MC14presentationMathRenderingOperatorsEquality.boldequal;
            this.symbolicevaluationField = MC14presentationMathRenderingOperatorsSymbolicevaluation.rightarrow;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsMultiplication.narrowdot)]
        public MC14presentationMathRenderingOperatorsMultiplication multiplication {
            get {
                return this.multiplicationField;
            }
            set {
                this.multiplicationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsDerivative.derivative)]
        public MC14presentationMathRenderingOperatorsDerivative derivative {
            get {
                return this.derivativeField;
            }
            set {
                this.derivativeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("literal-subscript")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsLiteralsubscript.large)]
        public MC14presentationMathRenderingOperatorsLiteralsubscript literalsubscript {
            get {
                return this.literalsubscriptField;
            }
            set {
                this.literalsubscriptField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsDefinition.colonequal)]
        public MC14presentationMathRenderingOperatorsDefinition definition {
            get {
                return this.definitionField;
            }
            set {
                this.definitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("global-definition")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsGlobaldefinition.tripleequal)]
        public MC14presentationMathRenderingOperatorsGlobaldefinition globaldefinition {
            get {
                return this.globaldefinitionField;
            }
            set {
                this.globaldefinitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("local-definition")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsLocaldefinition.leftarrow)]
        public MC14presentationMathRenderingOperatorsLocaldefinition localdefinition {
            get {
                return this.localdefinitionField;
            }
            set {
                this.localdefinitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsEquality.boldequal)]
        public MC14presentationMathRenderingOperatorsEquality equality {
            get {
                return this.equalityField;
            }
            set {
                this.equalityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("symbolic-evaluation")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingOperatorsSymbolicevaluation.rightarrow)]
        public MC14presentationMathRenderingOperatorsSymbolicevaluation symbolicevaluation {
            get {
                return this.symbolicevaluationField;
            }
            set {
                this.symbolicevaluationField = value;
            }
        }
    }
}
