namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentation {
        
        private MC14presentationTextRendering textRenderingField;
        
        private MC14presentationMathRendering mathRenderingField;
        
        private MC14presentationPageModel pageModelField;
        
        private MC14presentationColorModel colorModelField;
        
        private MC14presentationLanguage languageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationTextRendering textRendering {
            get {
                return this.textRenderingField;
            }
            set {
                this.textRenderingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MC14presentationMathRendering mathRendering {
            get {
                return this.mathRenderingField;
            }
            set {
                this.mathRenderingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public MC14presentationPageModel pageModel {
            get {
                return this.pageModelField;
            }
            set {
                this.pageModelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public MC14presentationColorModel colorModel {
            get {
                return this.colorModelField;
            }
            set {
                this.colorModelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public MC14presentationLanguage language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
    }
}
