namespace Valbeza.PersistentDataObjects {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14presentationTextRendering {
        
        private MC14presentationTextRenderingTextStyle[] textStylesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("textStyle", IsNullable=false)]
        public MC14presentationTextRenderingTextStyle[] textStyles {
            get {
                return this.textStylesField;
            }
            set {
                this.textStylesField = value;
            }
        }
    }
}
