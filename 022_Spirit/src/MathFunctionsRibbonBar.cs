/*
 * Provides filter callbacks that narrow a collection of symbol descriptors to a single function
 * category each. Every handler ignores its sender and passes the FilterEventArgs, together with
 * one fixed category key, to Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey. That
 * shared routine decides whether e.Item is accepted, so the handlers differ only in the key they
 * supply.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathFunctionsRibbonBar.xaml
    /// </summary>
    public partial class MathFunctionsRibbonBar
    {
    	public MathFunctionsRibbonBar()
    	{
    		// InitializeComponent builds the controls declared in the XAML part of this partial
    		// class, including any handler attachments made there, so it runs first.
    		InitializeComponent();
    	}

		/// <summary>
		/// Each handler below follows this shape: the key string is the only thing that varies, and
		/// it is passed on unchanged.
		/// </summary>
		private void BesselFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "BesselCategoryForFunctions");
		}

		private void CurveFittingFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "CurveFittingAndSmoothingCategoryForFunctions");
		}

		private void DataAnalysisFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "DataAnalysisCategoryForFunctions");
		}

		private void DesignOfExperimentsFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "DesignOfExperimentsCategoryForFunctions");
		}

		private void DifferentialEquationsFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "DifferentialEquationsCategoryForFunctions");
		}

		private void FileAccessFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "FileAccessCategoryForFunctions");
		}

		private void ImageProcessingFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "ImageProcessingCategoryForFunctions");
		}

		private void ProbabilityFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "ProbabilityDistributionCategoryForFunctions");
		}

		private void SignalProcessingFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "SignalProcessingCategoryForFunctions");
		}

		private void SolvingFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "SolvingCategoryForFunctions");
		}

		private void StatisticsFunctions(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "StatisticsCategoryForFunctions");
		}

		private void VectorAndMatrixFunctions(object sender, FilterEventArgs e)
		{
			// This key has no ForFunctions suffix, unlike the keys above, so it must be kept
			// exactly as written.
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "VectorAndMatrixCategory");
		}
	}
}
