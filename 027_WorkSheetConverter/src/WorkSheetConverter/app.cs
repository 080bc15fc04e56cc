/*
 * Sets the application up at startup. It registers a file operations provider and an exception
 * logger (writing to the temp folder) in the service registry, hooks AppDomain and dispatcher
 * unhandled exceptions, and then parses the command line into PrimeConverterCommandLineArguments.
 * If parsing fails, it shows the collected errors and exits. Otherwise it applies the culture
 * option to the current thread and stores the positional paths in SourcePaths, which the main
 * window reads, so this handler must run before that window is built.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Text;
using Valbeza.Services;
using Valbeza.ThirdParty;
using Valbeza.IO;

namespace WorkSheetConverter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>The worksheets of the command line, which the main window lists when it opens.</summary>
        internal static string[] SourcePaths { get; private set; }

        /// <summary>
        /// Logs the exception through the registered logger only when one is registered and the
        /// object is an Exception, then ends the process with exit code -1 in every case.
        /// </summary>
        static void UnhandledExceptionHandler(UnhandledExceptionEventArgs args)
        {
            Exception e = args.ExceptionObject as Exception;

            var logger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (e != null && logger != null)
            {
                logger.LogFolder = null;
                logger.LogException(e);
            }

            Environment.Exit(-1);
        }

        private void UnhandledDispatcherExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            var logger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (e.Exception != null && logger != null)
            {
                logger.LogFolder = null;
                logger.LogException(e.Exception);
            }
            // Even though the exception is marked handled, the next line still ends the process
            // with exit code -1.
            e.Handled = true;
            Environment.Exit(-1);
        }

        private void ConverterStartup(object sender, StartupEventArgs e)
        {
            // Add a file operation layer, used by VALBEZA.Core assembly.
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider());

            //Setup exception logging
            var logger = new ExceptionLogger {SubProduct = "WorksheetConverter", LogFolder = Path.GetTempPath()};
            AppServiceRegistry.AddService<IExceptionLogger>(logger);

            AppDomain.CurrentDomain.UnhandledException += (exSender, args) => UnhandledExceptionHandler(args);
            Current.Dispatcher.UnhandledException += UnhandledDispatcherExceptionHandler;

            var cmdLineParams = e.Args;
            PrimeConverterCommandLineArguments argsBlock = new PrimeConverterCommandLineArguments();
            StringBuilder errorMessage = new StringBuilder("");
            // Each parser error is appended on its own line so the message box shows all of them
            // together, and the process then exits with code 0.
            if (!Parser.ParseArgumentsWithUsage(cmdLineParams, argsBlock, error => { errorMessage.Append(error + System.Environment.NewLine); }))
            {
                MessageBox.Show(errorMessage.ToString());
                Environment.Exit(0);
            }

            SetupCultureInfo(argsBlock.Culture);
            SourcePaths = argsBlock.SourcePaths;
        }

        static void SetupCultureInfo(string culture)
        {
            // A null or empty culture leaves the thread's current cultures unchanged.
            if (string.IsNullOrEmpty(culture))
            {
                return;
            }

            // Both the formatting and UI cultures are set on the calling thread only. An unknown
            // culture name throws, the exception is caught, and the previous cultures stay in
            // place after the message.
            try
            {
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(culture);
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch(Exception)
            {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }
    }

    /// <summary>
    /// The parser fills these fields from their attributes: SourcePaths collects every positional
    /// argument, and Culture may be given at most once under its short name c or long name culture.
    /// </summary>
    public class PrimeConverterCommandLineArguments
    {
        [DefaultArgument(ArgumentType.Multiple, HelpText = "Optional file to open")]
        public string[] SourcePaths;

        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture", HelpText = "The culture to use for localization purposes.")]
        public string Culture;
    }
}
