namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationMathRendering {
        
        private MC14presentationMathRenderingOperators operatorsField;
        
        private MC14presentationMathRenderingMathStyle[] mathStylesField;
        
        private MC14presentationMathRenderingDimensionNames dimensionNamesField;
        
        private MC14presentationMathRenderingSymbolics symbolicsField;
        
        private MC14resultFormatType resultsField;
        
        private string equationcolorField;

        #region LINQ to XML
            private const string _rootAttributeName = "mathRendering";
            private static readonly System.Type _typeOfThis = typeof(Valbeza.PersistentDataObjects.MC14presentationMathRendering);
            private static System.Xml.Serialization.XmlSerializer _xmlSerializer;
            /// <summary>
            /// Gets a cached XmlSerializer for this type, created on first use
            /// </summary>
            public static System.Xml.Serialization.XmlSerializer XmlSerializer {
                get {
                    if (_xmlSerializer == null) {
                        using (new Valbeza.Xml.XmlSerializerCreationWrapper()) {
                            _xmlSerializer = new System.Xml.Serialization.XmlSerializer(_typeOfThis, new System.Xml.Serialization.XmlRootAttribute(_rootAttributeName) { Namespace = "http://schemas.selnozo.com/worksheet30" });
                        }
                    }
                    return _xmlSerializer;
                }
            }
        #endregion
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationMathRenderingOperators operators {
            get {
                return this.operatorsField;
            }
            set {
                this.operatorsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("mathStyle", IsNullable=false)]
        public MC14presentationMathRenderingMathStyle[] mathStyles {
            get {
                return this.mathStylesField;
            }
            set {
                this.mathStylesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public MC14presentationMathRenderingDimensionNames dimensionNames {
            get {
                return this.dimensionNamesField;
            }
            set {
                this.dimensionNamesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public MC14presentationMathRenderingSymbolics symbolics {
            get {
                return this.symbolicsField;
            }
            set {
                this.symbolicsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("results", Order=4)]
        public MC14resultFormatType results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("equation-color")]
        public string equationcolor {
            get {
                return this.equationcolorField;
            }
            set {
                this.equationcolorField = value;
            }
        }
    }
}
