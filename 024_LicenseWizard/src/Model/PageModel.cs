/*
 * Base state for one wizard page: a completion flag, a shared CollectedData reference that the
 * page fills in, and a protected PropertyChanged helper for subclasses.
 */
using System.ComponentModel;

namespace LicenseWizard.Model
{
   public class PageModel : INotifyPropertyChanged
   {
      public PageModel(CollectedData userData)
      {
         IsComplete = false;
         _userData = userData;
      }
      /// <summary>
      /// A plain auto-property that starts false; setting it raises no PropertyChanged by itself.
      /// </summary>
      public bool IsComplete { get; set; }

      
      private readonly CollectedData _userData;
      public CollectedData UserData { get { return _userData; }}
      #region Events
      /// <summary>
      /// Occurs when [property changed].
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Notify something has changed
      /// </summary>
      /// <param name="propertyName">Name of the property.</param>
      protected void FirePropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion //Events
   }
}
