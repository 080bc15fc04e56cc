/*
 * Holds the values a license wizard gathers across its pages: contact details, student status and
 * sign-in credentials, the product code, host id, home-use and trial choices, and the installed
 * products. Only InstalledProducts announces changes through PropertyChanged; every other property
 * is a plain auto-property that raises no event when set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using Valbeza.License;

namespace LicenseWizard.Model
{
   public class CollectedData : INotifyPropertyChanged
   {
      #region Messaging


      /// <summary>
      /// Occurs when [property changed].
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;
      #endregion //Messaging
      #region Properties
      public string FirstName { get; set; }
      public string LastName { get; set; }
      public string Title { get; set; }
      public string Company { get; set; }
      public string Address { get; set; }
      public string City { get; set; }
      public string State { get; set; }
      public string ZipCode { get; set; }
      public string Country { get; set; }
      public string Phone { get; set; }

      public bool IsStudent { get; set; }
      public string Username { get; set; }
      /// <summary>
      /// Kept as a SecureString, so the password is not held here as an ordinary managed string.
      /// </summary>
      public SecureString Password { get; set; }

      public ProductCode ProductCode { get; set; }
      public string HostId { get; set; }
      public bool IsHomeUse { get; set; }
      public bool IsTrialRequest { get; set; }

      private ICollection<ProductInfo> _installedProducts;
      public ICollection<ProductInfo> InstalledProducts
      {
         get { return _installedProducts; }
         // Raises the change on every assignment, even when the same collection is set again;
         // adding to or removing from the collection itself raises nothing here.
         set { _installedProducts = value;  FirePropertyChanged("InstalledProducts"); }
      }

      #endregion //Properties
      #region Methods

      /// <summary>
      /// Notify something has changed
      /// </summary>
      /// <param name="propertyName">Name of the property.</param>
      private void FirePropertyChanged(string propertyName)
      {
         // With no subscribers the event is null, so nothing is raised.
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion //Methods
   }
}
