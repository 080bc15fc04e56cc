namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30")]
    public class MC14resultFormatTypeTable : IMathcad14TableFormat {
        
        private string itemidrefField;
        
        [System.Xml.Serialization.XmlAttributeAttribute("item-idref", DataType="nonNegativeInteger")]
        public string itemidref {
            get {
                return this.itemidrefField;
            }
            set {
                this.itemidrefField = value;
            }
        }
    }
}
