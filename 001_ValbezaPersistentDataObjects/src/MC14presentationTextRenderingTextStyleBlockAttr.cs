namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationTextRenderingTextStyleBlockAttr {
        
        private string marginleftField;
        
        private string marginrightField;
        
        private string textindentField;
        
        private regionTypeTextPTextalign textalignField;
        
        private regionTypeTextPListstyletype liststyletypeField;
        
        private string tabsField;
        
        public MC14presentationTextRenderingTextStyleBlockAttr() {
            this.marginleftField = "inherit";
            this.marginrightField = "inherit";
            this.textindentField = "inherit";
            this.textalignField = regionTypeTextPTextalign.inherit;
            this.liststyletypeField = regionTypeTextPListstyletype.inherit;
            this.tabsField = "inherit";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("margin-left")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string marginleft {
            get {
                return this.marginleftField;
            }
            set {
                this.marginleftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("margin-right")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string marginright {
            get {
                return this.marginrightField;
            }
            set {
                this.marginrightField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("text-indent")]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string textindent {
            get {
                return this.textindentField;
            }
            set {
                this.textindentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("text-align")]
        [System.ComponentModel.DefaultValueAttribute(regionTypeTextPTextalign.inherit)]
        public regionTypeTextPTextalign textalign {
            get {
                return this.textalignField;
            }
            set {
                this.textalignField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("list-style-type")]
        [System.ComponentModel.DefaultValueAttribute(regionTypeTextPListstyletype.inherit)]
        public regionTypeTextPListstyletype liststyletype {
            get {
                return this.liststyletypeField;
            }
            set {
                this.liststyletypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("inherit")]
        public string tabs {
            get {
                return this.tabsField;
            }
            set {
                this.tabsField = value;
            }
        }
    }
}
