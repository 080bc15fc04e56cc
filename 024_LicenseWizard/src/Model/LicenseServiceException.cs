using System;

namespace LicenseWizard.Model
{
   /// <summary>
   /// A refusal or failure that the licence or account service reported; the message is shown to
   /// the user.
   /// </summary>
   public class LicenseServiceException : Exception
   {
      public LicenseServiceException(string message) : base(message)
      {
      }
   }
}
