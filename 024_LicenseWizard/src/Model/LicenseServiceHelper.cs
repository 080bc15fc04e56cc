using System;
using System.Collections.Generic;
using System.Linq;
using LicenseWizard.Valbeza.License;
using System.ServiceModel;
using System.Windows;
using System.Security;
using System.Globalization;
using System.Runtime.InteropServices;

namespace LicenseWizard.Model
{
   /// <summary>
   /// Wraps the WCF license service client for one licensing session. Authenticate must run first,
   /// then RequestLicense, then GetLicenseFile, because each call sends the auth id and request id
   /// stored by the earlier ones. A null or empty serial number switches every call to the trial
   /// path, which uses the PRODUCTCODE entitlement and the trial request source.
   /// </summary>
   public class LicenseServiceHelper
   {
      private static readonly string REQUESTORID = 
         "REQUESTOR-ID-PLACEHOLDER"; //Mathcad RequestorId
      private static readonly string VERSION = "2"; // LicenseManagerService Version to use
      private static readonly string REQUESTSRC = "MATHCAD"; 
      /// <summary>
      /// Request source for calls without a serial number. GetLicenseFile, CloseRequest and
      /// LogRequest pick it by the same test as Authenticate, so one session always uses one
      /// request source.
      /// </summary>
      private static readonly string REQUESTSRC_PRODUCTCODE = 
         "TRIAL-MATHCAD"; //Request source for trial version
      
      private LicenseServiceClient _licenseServiceclient; //client
      private string _username; //Valbeza username
      private SecureString _password; //Valbeza login password
      private string  _customerNumber;  //Customer number
      private string _son; // Serial number 
      private string _hostId;  // Hardware ID
      private bool _homeUse;  //Is a home use license?
      private bool _singleUserUpgrade; //Is authorized for single user upgrade
      private string _priorProductCode; // ProductCode for singleUserUpgrade
      private string _products; // List of Valbeza products (for usage tracking)
      private string _locale; // culture
      private string _productCode; // Product code for trial requests
      //Authentication responses
      private string _autheticationId;
      private string _requestId;
      private string _status;
      private string _messageCode;
      private string _messageText;
      private string _messageUrl;
      private string _messageParameters;
      /// <summary>
      /// Holds 0 when the service sent no poll interval or one that is not an integer.
      /// </summary>
      private int _pollIntervalSeconds;
      private string _licenseFileText;

      



      #region Constructors
      /// <summary>
      /// Constructor using the default url
      /// </summary>
      /// <param name="resources"></param>
      public LicenseServiceHelper(ResourceDictionary resources)
         : this(null, resources)
      { 
      } 
      /// <summary>
      /// Constructor specifing the url
      /// </summary>
      /// <param name="url"></param>
      /// <param name="resources"></param>
      public LicenseServiceHelper(String url, ResourceDictionary resources)
      {
         // ThrowServiceNotAvailable looks up "error.service.not.available" in these resources. If
         // the key is missing, the exception it throws has a null message.
         Resources = resources;
         // A null url uses the parameterless generated client, which takes its endpoint and
         // binding from the application config. A given url gets a plain BasicHttpBinding with
         // default settings, so binding settings from the config do not apply.
         if (url != null)
         {

            // Use the specified url
            
            //Create the basic binding
            var basicHttpBinding = new BasicHttpBinding();
            var endpointAddress = new EndpointAddress(url);
            _licenseServiceclient = new LicenseServiceClient(basicHttpBinding, endpointAddress);
            
         }
         else
         {
            _licenseServiceclient = new LicenseServiceClient();   
         }
      }

      #endregion
      #region Properties
      private ResourceDictionary Resources { get; set; }
      #endregion
      #region Methods
      /// <summary>
      /// Initialize parameters needed for calls to the License Server
      /// </summary>
      /// <param name="username"></param>
      /// <param name="password"></param>
      /// <param name="customerNumber"></param>
      /// <param name="son"></param>
      /// <param name="hostId"></param>
      /// <param name="homeUse"></param>
      /// <param name="singleUserUpgrade"></param>
      /// <param name="priorProductCode"></param>
      /// <param name="products"></param>
      public void InitializeParameters(string username, SecureString password, string customerNumber, string son,
                                       string hostId, bool homeUse, bool singleUserUpgrade, string priorProductCode,
                                       string products)
      {
         // Sets up a serial-number request. If son is null or empty, every later call still takes
         // the trial path, and the product code is null.
         _username = username;
         _password = password;
         _customerNumber = customerNumber;
         _son = son;
         _hostId = hostId;
         _homeUse = homeUse;
         _singleUserUpgrade = singleUserUpgrade;
         _priorProductCode = priorProductCode;
         _products = products;
         // Two-letter lower-case UI language, e.g. "de" under a German UI culture.
         _locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
         // Cleared so a product code from an earlier special-edition setup does not carry into
         // this session.
         _productCode = null;
      }

      /// <summary>
      /// Initialized parameters need for MathcadPrime special editions (universities)
      /// </summary>
      /// <param name="username"></param>
      /// <param name="password"></param>
      /// <param name="productCode"></param>
      /// <param name="hostId"></param>
      /// <param name="products"></param>
      public void InitializeParametersForSpecalEditions(string username, SecureString password,
                                                          string productCode, string hostId, 
                                                          string products)
      {
         // Sets up a special-edition request. Clearing the serial number below forces the trial
         // path with this product code in every later call.
         _username = username;
         _password = password;
         _productCode = productCode;
         _hostId = hostId;
         _products = products;
         _locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
         _customerNumber = null;
         _son = null;
         _hostId = hostId;
         _homeUse = false;
         _singleUserUpgrade = false;
         _priorProductCode = null;
      }

      /// <summary>
      /// Authenticate a request.  Once a request is authenticated it has 2 days to be 
      /// requested.  An error will be returned if they request is not submitted
      /// within the alloted time.
      /// </summary>
      public void Authenticate()
      {
         // Stores the auth id that every later call needs. Throws LicenseServiceException when the
         // service returns no message or reports status "E". A WCF communication failure
         // propagates from the client call unchanged.
         var request = new Authentication();
         var authenticationMsg = new authenticationRequestMsgV2();
         if (string.IsNullOrEmpty(_son))
         {
            //Trial request
            authenticationMsg.requestorid = REQUESTORID;
            authenticationMsg.requestsrc = REQUESTSRC_PRODUCTCODE;
            authenticationMsg.version = "2";
            authenticationMsg.username = _username;
            // Throws ArgumentNullException if no password was set. The plain-text copy stays in
            // managed memory until it is collected.
            authenticationMsg.password = ConvertToUnsecureString(_password);
            authenticationMsg.custnum = null;
            authenticationMsg.currententitlementtype = "PRODUCTCODE";
            authenticationMsg.currententitlementvalue = _productCode;
            // Trial licenses are always requested as floating.
            authenticationMsg.licensetype = "L";//Floating
            authenticationMsg.locale = _locale;
            authenticationMsg.upgradeneeded = "N";
         }
         else
         {
            //Normal Request
            authenticationMsg.requestorid = REQUESTORID;
            authenticationMsg.requestsrc = REQUESTSRC;
            authenticationMsg.version = "2";
            authenticationMsg.username = _username;
            authenticationMsg.password = ConvertToUnsecureString(_password);
            authenticationMsg.custnum = _customerNumber;
            authenticationMsg.currententitlementtype = "SON";
            authenticationMsg.currententitlementvalue = _son;
            authenticationMsg.licensetype = _homeUse ? "H" : "L"; //"H" for home, "L" for floating
            authenticationMsg.locale = _locale;
            authenticationMsg.upgradeneeded = "Y";
         }
         

         request.AuthenticationRequestMsg = authenticationMsg;

         var response = _licenseServiceclient.Authentication(request);

         //Get the response.
         if (response.AuthenticationResponseMsg != null)
         {
            // These fields overwrite whatever the previous call left behind, so the state always
            // reflects the latest response.
            _status = response.AuthenticationResponseMsg.status;

            _messageCode = response.AuthenticationResponseMsg.msgcode;
            _messageText = response.AuthenticationResponseMsg.msgtext;
            _messageUrl = response.AuthenticationResponseMsg.url;
            _autheticationId = response.AuthenticationResponseMsg.authid;
            _messageParameters = response.AuthenticationResponseMsg.parameters;
         }
         else
         {
            // This always throws, so the status check below is reached only when a response
            // message arrived.
            ThrowServiceNotAvailable();
         }

         // Only "E" counts as failure. Any other status returns normally.
         if (_status == "E")
         {
            //There can be many reasons why the authentication failed.  Most likely it is 
            //a user error, and the reason can be obtained from the response.  This code assumes
            //that we have a built-in message for out-of-service so we always want to display 
            //the message from the server.
            throw new LicenseServiceException(_messageText);
         }

      }


      /// <summary>
      /// Request a license.
      /// </summary>
      /// <returns>the poll interval in seconds</returns>
      public int RequestLicense()
      {
         // Needs the auth id from Authenticate. Returns the poll interval the service asks the
         // caller to wait before calling GetLicenseFile.
         var request = new LicenseRequest();
         var licenseRequestMsg = new licenseRequestMsgV2();
         if (string.IsNullOrEmpty(_son))
         {
            //Trial request
            licenseRequestMsg.requestorid = REQUESTORID;
            licenseRequestMsg.requestsrc = REQUESTSRC_PRODUCTCODE;
            licenseRequestMsg.version = "2";
            licenseRequestMsg.authid = _autheticationId;
            licenseRequestMsg.hardwaretype = "VALBEZA HOST ID";
            licenseRequestMsg.hardwareid = _hostId;
            licenseRequestMsg.username = _username;
            licenseRequestMsg.currententitlementtype = "PRODUCTCODE";
            licenseRequestMsg.currententitlementvalue = _productCode;
            licenseRequestMsg.licensetype = "L";
            licenseRequestMsg.productfamily = "MCD";
            licenseRequestMsg.upgradeflag = "N";
            licenseRequestMsg.priorproductcode = null;
            licenseRequestMsg.locale = _locale;
         }
         else
         {
            //Normal request
            licenseRequestMsg.requestorid = REQUESTORID;
            licenseRequestMsg.requestsrc = REQUESTSRC;
            licenseRequestMsg.version = "2";
            licenseRequestMsg.authid = _autheticationId;
            licenseRequestMsg.hardwaretype = "VALBEZA HOST ID";
            licenseRequestMsg.hardwareid = _hostId;
            licenseRequestMsg.username = _username;
            licenseRequestMsg.currententitlementtype = "SON";
            licenseRequestMsg.currententitlementvalue = _son;
            licenseRequestMsg.licensetype = _homeUse ? "H" : "L";
            licenseRequestMsg.productfamily = "MCD";
            licenseRequestMsg.upgradeflag = _singleUserUpgrade ? "Y" : "N";
            // The prior product code is sent only together with the upgrade flag "Y".
            licenseRequestMsg.priorproductcode = _singleUserUpgrade ? _priorProductCode : null;
            licenseRequestMsg.locale = _locale;
         }

         request.LicenseRequestMsg = licenseRequestMsg;

         var response = _licenseServiceclient.LicenseRequest(request);

         if (response.LicenseRequestResponseMsg != null)
         {
            _status = response.LicenseRequestResponseMsg.status;
            _messageCode = response.LicenseRequestResponseMsg.msgcode;
            _messageText = response.LicenseRequestResponseMsg.msgtext;
            _messageUrl = response.LicenseRequestResponseMsg.url;
            _messageParameters = response.LicenseRequestResponseMsg.parameters;
            _requestId = response.LicenseRequestResponseMsg.requestid;
            try
            {
               // Parse throws on null, non-numeric or out-of-range text, and all of those become
               // 0. For example, "30" gives 30 and "" gives 0.
               _pollIntervalSeconds = Int32.Parse(response.LicenseRequestResponseMsg.pollinterval);
            }
            catch (Exception)
            {
               _pollIntervalSeconds = 0;  
            }
         }
         else
         {
            ThrowServiceNotAvailable();
         }

         if (_status == "E")
         {
            //There can be many reasons why the authentication failed.  Most likely it is 
            //a user error, and the reason can be obtained from the response.  This code assumes
            //that we have a built-in message for out-of-service so we always want to display 
            //the message from the server.
            throw new LicenseServiceException(_messageText);
         }
         return _pollIntervalSeconds;
      }

      /// <summary>
      /// Gets the license file.   If call returns before a license is available then
      /// a null is returned.
      /// </summary>
      /// <returns></returns>
      public string GetLicenseFile()
      {
         // Needs the auth id and the request id from the two earlier calls. Only status "S" yields
         // the file text. Any other non-error status returns null, and the caller should poll
         // again.
         var request = new LicenseFileRequest();
         var licenseFileRequestMsg= new licenseFileRequestMsgV2();
         //Set default values
         licenseFileRequestMsg.requestorid = REQUESTORID;
         licenseFileRequestMsg.requestsrc = string.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;
         licenseFileRequestMsg.version = "2";
         licenseFileRequestMsg.authid = _autheticationId;
         licenseFileRequestMsg.requestid = _requestId;
         licenseFileRequestMsg.locale = _locale;
         
         request.LicenseFileRequestMsg = licenseFileRequestMsg;
         var response = _licenseServiceclient.LicenseFileRequest(request);
         if (response.LicenseFileRequestResponseMsg != null)
         {
            _status = response.LicenseFileRequestResponseMsg.status;
            _messageCode = response.LicenseFileRequestResponseMsg.msgcode;
            _messageText = response.LicenseFileRequestResponseMsg.msgtext;
            _messageUrl = response.LicenseFileRequestResponseMsg.url;
            _messageParameters = response.LicenseFileRequestResponseMsg.parameters;
            _licenseFileText = response.LicenseFileRequestResponseMsg.licensefile;
         }
         else
         {
            ThrowServiceNotAvailable();
         }

         if (_status == "E")
         {
            //There can be many reasons why the authentication failed.  Most likely it is 
            //a user error, and the reason can be obtained from the response.  This code assumes
            //that we have a built-in message for out-of-service so we always want to display 
            //the message from the server.
            throw new LicenseServiceException(_messageText);
         }
         
         // The license file text is still stored for non-"S" statuses, but it is not returned.
         return _status == "S" ? _licenseFileText : null;
      }


      /// <summary>
      /// Tell the license server we are done with the request.
      /// </summary>
      public void CloseRequest()
      {
         // Ends the session on the service side. The response is not inspected, and WCF exceptions
         // propagate.
         var request = new TransactionComplete();
         var requestMsg = new transactionCompleteRequestMsgV2();

         //Set default values
         requestMsg.requestorid = REQUESTORID;
         requestMsg.requestsrc = string.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;
         requestMsg.version = "2";
         requestMsg.authid = _autheticationId;
         requestMsg.requestid = _requestId;

         request.TransactionCompleteRequestMsg = requestMsg;
         _licenseServiceclient.TransactionComplete(request);
      }

      /// <summary>
      /// Log request.
      /// </summary>
      public void LogRequest()
      {
         //a null auth id means we have not authenticated so logging here would be pointless.
         if(_autheticationId != null)
         {
            // The request id is still null here if RequestLicense never ran. The product list is
            // sent in attribute1.
            CustomerLicensingReport request = new CustomerLicensingReport();
            var requestMsg = new customerLicensingReportRequestMsgV2();
            requestMsg.requestorid = REQUESTORID;
            requestMsg.requestsrc = string.IsNullOrEmpty(_son) ? REQUESTSRC_PRODUCTCODE : REQUESTSRC;
            requestMsg.version = "2";
            requestMsg.authid = _autheticationId;
            requestMsg.requestid = _requestId;
            requestMsg.attribute1 = _products;
            request.CustomerLicensingReportRequestMsg = requestMsg;
            _licenseServiceclient.CustomerLicensingReport(request);
         }
      }

      /// <summary>
      /// Called if could not reach the service.  We want to display a specific message to the user
      /// so we create our own version of the response.
      /// </summary>
      private void ThrowServiceNotAvailable()
      {
         // Sets the fields the same way an error response would, so the state is consistent before
         // throwing.
         _status = "E";
         _messageCode = "error.service.not.available";
         _messageText = Resources[_messageCode] as string;
         //The above should always work.
         _messageUrl = null;
         _messageParameters = null;
         throw new LicenseServiceException(_messageText);
      }


      /// <summary>
      /// Get unsecure string from a SecureString instance.
      /// </summary>
      /// <param name="securePassword"></param>
      /// <returns></returns>
      static string ConvertToUnsecureString(SecureString securePassword)
      {
         if (securePassword == null)
            throw new ArgumentNullException("securePassword");

         IntPtr unmanagedString = IntPtr.Zero;
         try
         {
            // The unmanaged copy is zeroed and freed in the finally block even if building the
            // managed string fails. The returned managed string itself is never zeroed.
            unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
            return Marshal.PtrToStringUni(unmanagedString);
         }
         finally
         {
            Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
         }
      }


      #endregion


   }
}
