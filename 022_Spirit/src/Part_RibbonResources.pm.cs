/*
 * Resource dictionary backed by a XAML resource. Unlike the ribbon bars, its constructor does not
 * call InitializeComponent, so the resources are loaded only when a caller invokes it. The
 * _contentLoaded check makes any repeat call do nothing.
 */
namespace Spirit {
    
    
    public class RibbonResources : System.Windows.ResourceDictionary, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;
        
        public RibbonResources() {
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MathcadPrime;component/ribbonresources.xaml", System.UriKind.Relative);
            #line 1 "..\..\RibbonResources.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Builds a delegate of the given type, bound to this instance, for the handler method
        /// named in the XAML.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Because there are no named elements, every connection id falls to the default case.
            switch (connectionId)
            {
            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}
