using System;

namespace LicenseWizard.Model
{
   /// <summary>
   /// An installed product and its licence state. Installations of one product are equal, and
   /// products sort in the order of ProductName.
   /// </summary>
   public class ProductInfo : IComparable<ProductInfo>
   {
      public ProductInfo(ProductName name, string fullName)
      {
         Name = name;
         FullName = fullName;
      }

      public ProductName Name { get; private set; }
      public string FullName { get; private set; }
      public bool HasLicense { get; set; }
      public bool CanConfigure { get; set; }
      public bool IsLicenseRequested { get; set; }

      public bool NeedsLicense
      {
         get { return !HasLicense; }
      }

      public int CompareTo(ProductInfo other)
      {
         return Name.CompareTo(other.Name);
      }

      public override bool Equals(object obj)
      {
         var other = obj as ProductInfo;
         return other != null && other.Name == Name;
      }

      public override int GetHashCode()
      {
         return Name.GetHashCode();
      }
   }
}
