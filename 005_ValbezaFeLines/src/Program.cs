/*
 * Bad arguments end the program with 1 after the usage is written to stderr. One
 * ConsoleResponseHandler is registered under three interfaces, along with file, logging and
 * element services, all before the runner is created. Main returns 0 once Run returns, whatever
 * the tests did.
 */
using System;
using System.Globalization;
using Valbeza.Controls.Core;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.ThirdParty;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
    /// <summary>
    /// FeLines' start: with test scripts or folders on the command line it runs them in batch and
    /// writes their results; without, it opens the interactive console.
    /// </summary>
    public static class Program
    {
        public const string SubProductName = "FeLines";

        /// <summary>
        /// WPF requires the main thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var options = new FeLinesArguments();
            if (!Parser.ParseArgumentsWithUsage(args, options, Console.Error.WriteLine))
            {
                return 1;
            }

            var responseHandler = new ConsoleResponseHandler();
            // The same instance serves responses, message boxes and dialogs, so all of them are
            // answered on the console.
            AppServiceRegistry.AddService<IResponseHandler>(responseHandler);
            AppServiceRegistry.AddService<IMessageBoxManager>(responseHandler);
            AppServiceRegistry.AddService<IDialogManager>(responseHandler);
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider());
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger { SubProduct = SubProductName });
            AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger());
            AppServiceRegistry.AddService<IFrameworkElementFacade>(new FrameworkElementFacade());

            // The services are registered first, so they are in place when the runner is created.
            var runner = FeLinesRunner.CreateRunner(options);
            if (!string.IsNullOrEmpty(options.Culture))
            {
                runner.Culture = new CultureInfo(options.Culture);
            }
            runner.Run();
            return 0;
        }
    }
}
