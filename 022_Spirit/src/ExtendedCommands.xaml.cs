/*
 * A table keyed by command, holding the ribbon extender for each. RegisterCommands connects every
 * key to its value, so each stored value must be an IButtonDropDownCommandExtender.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevComponents.WpfRibbon;

namespace Spirit
{
	/// <summary>
	/// Interaction logic for ExtendedCommands.xaml
	/// </summary>
	public partial class ExtendedCommands : Hashtable  
	{
	    public ExtendedCommands()
	    {
	        InitializeComponent();
	    }
	
	    public void RegisterCommands()
	    {
	        foreach (ICommand cmd in this.Keys)
	        {
	            // The cast throws at this point if any stored value is not an extender.
	            RibbonCommandManager.Connect(cmd,(IButtonDropDownCommandExtender)this[cmd]);
	        }
	    }
	}
}
