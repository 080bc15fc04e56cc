using System;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public partial class App
    {
        /// <summary>
        /// The class the running instance registers with COM (MathcadPrimeComServerManager): its
        /// CLSID is also the name of the single-instance mutex.
        /// </summary>
        private static readonly Guid CommApplicationClsid = new Guid("A00E8B95-D415-433F-A04E-D298A54A7BB7");

        /// <summary>
        /// Hands the command line's file to the instance already running, through its COM server:
        /// it opens the worksheet and comes to the front. False when that instance can't be reached
        /// or the file can't be opened there, and this process then starts a window of its own.
        /// </summary>
        private static bool AttemptOpeningFileInAnotherAppInstance()
        {
            try
            {
                var application = (IMathcadPrimeApplication)Activator.CreateInstance(Type.GetTypeFromCLSID(CommApplicationClsid, true));
                var worksheet = application.Open(OpenFileName);
                application.Activate();
                return worksheet != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
