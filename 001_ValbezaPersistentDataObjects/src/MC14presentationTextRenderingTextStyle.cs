namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationTextRenderingTextStyle {
        
        private MC14presentationTextRenderingTextStyleBlockAttr blockAttrField;
        
        private MC14presentationTextRenderingTextStyleInlineAttr inlineAttrField;
        
        private string nameField;
        
        private string basestyleField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationTextRenderingTextStyleBlockAttr blockAttr {
            get {
                return this.blockAttrField;
            }
            set {
                this.blockAttrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MC14presentationTextRenderingTextStyleInlineAttr inlineAttr {
            get {
                return this.inlineAttrField;
            }
            set {
                this.inlineAttrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("base-style")]
        public string basestyle {
            get {
                return this.basestyleField;
            }
            set {
                this.basestyleField = value;
            }
        }
    }
}
