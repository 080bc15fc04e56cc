using System;
using System.Diagnostics;

namespace Spirit
{
	/// <summary>
	/// Interaction logic for MathFormatWithDebugTab.xaml
	/// </summary>
	public partial class MathFormatWithDebugTab
	{
		#region Life Cycle

		/////////////////////////////////////////////////////////////////
		/// Constructor.
		/////////////////////////////////////////////////////////////////

		public MathFormatWithDebugTab()
		{
			InitializeComponent();
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		/// defined only for Math format tab
		/// existing solution would be :  if !defined("DEBUG_LINEAR_NODE") , problem with this solution
		///                               that the code high is called at release time too
		///                               work around : Add another tab 
		/////////////////////////////////////////////////////////////////
		[Conditional("EQUATION_WRAPPING_DEBUG")]
		private void AddDebugBar()
		{
			// The Conditional attribute drops every call to AddDebugBar unless
			// EQUATION_WRAPPING_DEBUG is defined, so builds without it never add this debug bar.
			_barsPannel.Children.Add(new MultiLineBinaryLinearNodeDebugFormat());
		}

	}
}
