/*
 * Base page for the wizard: it holds the link to the following page and reads completion from the
 * PageModel in DataContext. Its virtual Next handlers mark the model complete and navigate, and
 * derived pages override them. Property notifications cover IsLoaded and the computed IsCompleted.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LicenseWizard.Model;

namespace LicenseWizard
{
	public class BasePage : Page, INotifyPropertyChanged
	{
		public static readonly DependencyProperty PageActionHeaderProperty = DependencyProperty.Register("PageActionHeader", typeof(string), typeof(BasePage));

		public BasePage()
		{
			Loaded += OnLoaded;
			Unloaded += OnUnLoaded;
			// Tab stops are kept within this page.
			KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Local);
			// The page instance stays alive across navigation, so entered values survive going
			// back.
			KeepAlive = true;
		}

		public string PageActionHeader
		{
			get { return (string)GetValue(PageActionHeaderProperty); }
			set { SetValue(PageActionHeaderProperty, value); }
		}

		public Page NextPage { get; set; }

		public bool IsCompleted
		{
			get
			{
				var pageModel = DataContext as PageModel;
				return pageModel != null && pageModel.IsComplete;
			}
		}

        internal virtual void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
		    // Without a NextPage, Next does nothing, and the model is not marked complete.
		    if (null != NextPage)
			{
				var pageModel = DataContext as PageModel;
				// This assumes DataContext is a PageModel; any other value makes the next line
				// throw.
				pageModel.IsComplete = true;
				
                // IsCompleted is computed from the model, so its change has to be raised by hand.
                this.FirePropertyChanged("IsCompleted");
				if (null != NavigationService)
				{
					NavigationService.Navigate(NextPage);
				}
			}
		}

        internal virtual void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (null != NextPage);
        }

        internal virtual void OnNavigated()
        {        
        }

		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The same notification is raised on load and unload, so listeners re-read IsLoaded
			// each time.
			FirePropertyChanged("IsLoaded");
		}

		void OnUnLoaded(object sender, RoutedEventArgs e)
		{
			FirePropertyChanged("IsLoaded");
		}

		protected void FirePropertyChanged(string propertyName)
		{
			if (null != PropertyChanged)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		protected CollectedData UserData
		{
			get
			{
				// This throws if DataContext is null or not a PageModel.
				return (DataContext as PageModel).UserData;
			}
		}
	}
}
