/*
 * Supplies filters that split operator descriptors by category, and a collection that joins
 * several descriptor tables into one sequence. The programming and non-programming filters use the
 * same key, through the including and excluding variants of SymbolDescriptorFilter.
 * CompositSymbolDescriptorCollection walks its tables in insertion order and yields their entries
 * lazily.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathOperatorsAndSymbolsRibbonBar.xaml
    /// </summary>
    public partial class MathOperatorsAndSymbolsRibbonBar
    {
    	public MathOperatorsAndSymbolsRibbonBar()
    	{
    		InitializeComponent();
    	}

		private void FilterNonProgrammingOperators(object sender, FilterEventArgs e)
		{
			// Same key as FilterProgrammingOperators, but sent through the excluding variant.
			Valbeza.Controls.SymbolDescriptorFilter.FilterExcludingCategoryKey(e, "ProgrammingCategory");
		}

		private void FilterProgrammingOperators(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "ProgrammingCategory");
		}

		private void FilterSymbolicOperators(object sender, FilterEventArgs e)
		{
			Valbeza.Controls.SymbolDescriptorFilter.FilterByCategoryKey(e, "SymbolicsCategory");
		}
	}

    internal class CompositSymbolDescriptorCollection : System.Collections.IEnumerable
    {
        public System.Collections.ObjectModel.Collection<Valbeza.Controls.VisualDescriptorTableBase> Collections { get; set; }

        public CompositSymbolDescriptorCollection()
        {
            this.Collections = new System.Collections.ObjectModel.Collection<Valbeza.Controls.VisualDescriptorTableBase>();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // An empty Collections list yields nothing, and tables added after enumeration starts
            // are not guarded against.
            foreach (Valbeza.Controls.VisualDescriptorTableBase vdt in this.Collections)
            {
                // Each table is cast to ResourceDictionary, so a table of any other type throws
                // InvalidCastException. Enumerating a ResourceDictionary yields DictionaryEntry
                // key and value pairs.
                foreach (object vd in (System.Windows.ResourceDictionary)vdt)
                {
                    yield return vd;
                }
            }
        }
    }
}
