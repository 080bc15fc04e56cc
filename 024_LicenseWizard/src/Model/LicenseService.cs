using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using LicenseWizard.Properties;
using LicenseWizard.Valbeza.Account;

namespace LicenseWizard.Model
{
   /// <summary>
   /// Page model of the pages that call the licence and account services. Each Begin method runs
   /// its calls on a worker thread and reports back on the thread that started it. Success sets
   /// IsComplete (and LicenseText for a licence); a refusal or failure sets ErrorMessage; Cancel
   /// stops at the next step, leaving both unset. The addresses are the application's settings.
   /// </summary>
   public class LicenseService : INotifyPropertyChanged
   {
      private BackgroundWorker _worker;
      private bool _isComplete;
      private bool _isBusy;
      private string _currentAction;
      private string _errorMessage;
      private string _licenseText;
      private int _progressPercentage;

      /// <summary>The page's resources, which hold the messages and action texts.</summary>
      public ResourceDictionary Resources { get; set; }

      public bool IsComplete
      {
         get { return _isComplete; }
         set { _isComplete = value; FirePropertyChanged("IsComplete"); }
      }

      public bool IsBusy
      {
         get { return _isBusy; }
         private set { _isBusy = value; FirePropertyChanged("IsBusy"); }
      }

      public string CurrentAction
      {
         get { return _currentAction; }
         set { _currentAction = value; FirePropertyChanged("CurrentAction"); }
      }

      public string ErrorMessage
      {
         get { return _errorMessage; }
         set { _errorMessage = value; FirePropertyChanged("ErrorMessage"); }
      }

      public string LicenseText
      {
         get { return _licenseText; }
         set { _licenseText = value; FirePropertyChanged("LicenseText"); }
      }

      public int ProgressPercentage
      {
         get { return _progressPercentage; }
         set { _progressPercentage = value; FirePropertyChanged("ProgressPercentage"); }
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public void Cancel()
      {
         if (_worker != null && _worker.IsBusy)
         {
            _worker.CancelAsync();
         }
      }

      /// <summary>
      /// Asks the account service whether the user name and password match.
      /// </summary>
      public void BeginCheckCredentials(CollectedData data)
      {
         var request = new isPasswordRequest { username = data.Username, password = ConvertToUnsecureString(data.Password) };
         var refused = Text("error.login.failed");
         Begin(worker =>
         {
            Report(worker, 50, "action.check.credentials");
            if (!CallAccountService(client => client.isPassword(request).@return))
            {
               throw new LicenseServiceException(refused);
            }
            return null;
         });
      }

      /// <summary>
      /// Creates the account from the data the user gave; the e-mail address is the user name.
      /// </summary>
      public void BeginCreateAccount(CollectedData data)
      {
         var request = new createAccountRequest
            {
               person = new ldapPerson
                  {
                     mail = data.Username, givenName = data.FirstName, sn = data.LastName, title = data.Title,
                     o = data.Company, street = data.Address, l = data.City, st = data.State, postalCode = data.ZipCode,
                     c = data.Country, telephoneNumber = data.Phone, student = data.IsStudent
                  },
               password = ConvertToUnsecureString(data.Password)
            };
         var refused = Text("error.account.not.created");
         Begin(worker =>
         {
            Report(worker, 50, "action.create.account");
            if (!CallAccountService(client => client.createAccount(request).@return))
            {
               throw new LicenseServiceException(refused);
            }
            return null;
         });
      }

      /// <summary>
      /// Gets a licence for the user: a trial one, or one for the product code on the host ID
      /// given. After the request it polls at the interval the service asks for until the licence
      /// file comes, then closes the request and reports the installed products.
      /// </summary>
      public void BeginGetLicense(CollectedData data)
      {
         var helper = new LicenseServiceHelper(Settings.Default.LicenseServiceUrl, Resources);
         var hostId = string.IsNullOrEmpty(data.HostId) ? NetworkInterfaces.GetMACs().FirstOrDefault() : data.HostId;
         var products = string.Join(",", data.InstalledProducts.Select(product => product.FullName));
         var son = data.IsTrialRequest || data.ProductCode == null ? null : data.ProductCode.ToString();
         helper.InitializeParameters(data.Username, data.Password, null, son, hostId, data.IsHomeUse, false, null, products);
         Begin(worker =>
         {
            Report(worker, 10, "action.authenticate");
            helper.Authenticate();
            Report(worker, 20, "action.request.license");
            var pollIntervalSeconds = Math.Max(1, helper.RequestLicense());
            string licenseText;
            for (var poll = 1; (licenseText = helper.GetLicenseFile()) == null; poll++)
            {
               Report(worker, Math.Min(90, 20 + 5 * poll), "action.wait.license");
               for (var waited = 0; waited < pollIntervalSeconds * 10; waited++)
               {
                  if (worker.CancellationPending)
                  {
                     return null;
                  }
                  Thread.Sleep(100);
               }
            }
            helper.CloseRequest();
            helper.LogRequest();
            return licenseText;
         });
      }

      private static bool CallAccountService(Func<ValbezaAccountService, bool> call)
      {
         var client = new ValbezaAccountServiceClient(new BasicHttpBinding(), new EndpointAddress(Settings.Default.AccountServiceUrl));
         try
         {
            return call(client);
         }
         finally
         {
            client.Abort();
         }
      }

      /// <summary>
      /// Runs the work on a new worker; its result, if any, becomes LicenseText.
      /// </summary>
      private void Begin(Func<BackgroundWorker, string> work)
      {
         IsComplete = false;
         ErrorMessage = null;
         ProgressPercentage = 0;
         IsBusy = true;
         var notAvailable = Text("error.service.not.available");
         _worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
         _worker.DoWork += (sender, e) =>
            {
               var worker = (BackgroundWorker)sender;
               e.Result = work(worker);
               e.Cancel = worker.CancellationPending;
            };
         _worker.ProgressChanged += (sender, e) =>
            {
               ProgressPercentage = e.ProgressPercentage;
               CurrentAction = e.UserState as string;
            };
         _worker.RunWorkerCompleted += (sender, e) =>
            {
               IsBusy = false;
               CurrentAction = null;
               if (e.Error is LicenseServiceException)
               {
                  ErrorMessage = e.Error.Message;
               }
               else if (e.Error is CommunicationException || e.Error is TimeoutException)
               {
                  ErrorMessage = notAvailable;
               }
               else if (e.Error != null)
               {
                  ErrorMessage = e.Error.Message;
               }
               else if (!e.Cancelled)
               {
                  ProgressPercentage = 100;
                  LicenseText = e.Result as string;
                  IsComplete = true;
               }
               CommandManager.InvalidateRequerySuggested();
            };
         _worker.RunWorkerAsync();
      }

      private void Report(BackgroundWorker worker, int percentage, string actionKey)
      {
         worker.ReportProgress(percentage, Text(actionKey));
      }

      private string Text(string key)
      {
         return Resources[key] as string;
      }

      private void FirePropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      private static string ConvertToUnsecureString(SecureString securePassword)
      {
         var unmanagedString = IntPtr.Zero;
         try
         {
            unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
            return Marshal.PtrToStringUni(unmanagedString);
         }
         finally
         {
            Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
         }
      }
   }
}
