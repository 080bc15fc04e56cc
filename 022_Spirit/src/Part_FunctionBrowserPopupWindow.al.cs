/*
 * Popup whose content comes from a XAML resource, loaded once when the constructor calls
 * InitializeComponent; it has no named parts, so Connect only marks the content as loaded.
 */
namespace Spirit
{
  #region using Xaml elements, auto generated
  #pragma warning disable 1591
  public class FunctionBrowserPopupWindow : global::System.Windows.Controls.Primitives.Popup, global::System.Windows.Markup.IComponentConnector
  {
    /// <summary>
    /// Guards InitializeComponent so that a second call returns before loading the XAML again.
    /// </summary>
    private bool _contentLoaded;
    public FunctionBrowserPopupWindow() : base()
    {
      this.InitializeComponent();
    }
    /// <summary>
    ///InitializeComponent 
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (_contentLoaded)
      {
        return;
      }
      _contentLoaded = true;
      System.Uri resourceLocater = new System.Uri("/MathcadPrime;component/functionbrowserpopupwindow.xaml", System.UriKind.Relative);
      #line 1 "..\..\FunctionBrowserPopupWindow.xaml"
      System.Windows.Application.LoadComponent(this, resourceLocater);
      #line default
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      // Any connection id reaching this popup binds nothing and only sets the flag.
      this._contentLoaded = true;
    }
  }
  #pragma warning restore 1591
  #endregion
}
