/*
 * Declares a host that creates API objects for the application's controls and exposes the UI
 * dispatcher, culture and fast-mode settings. It also raises events for unhandled exceptions and
 * for messages, and can shut down.
 */
using System;
using System.Windows.Threading;
using Valbeza.SpiritAutomation;
using System.Globalization;

namespace Valbeza.FeLines
{
    public interface IApplicationHost
    {
        /// <summary>
        /// Handlers get the WPF event args, which carry the exception and a Handled flag.
        /// </summary>
        event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler;

        event Action<Exception> UnhandledAppExceptionHandler;
        EquationControlApi NewEquationControlApi();

        SpiritApplicationApi NewSpiritApplicationApi();

        SpecTableControlApi NewSpecTableControlApi();

        WorksheetControlApi NewWorksheetControlApi();

        WorksheetConverterControlApi NewWorksheetConverterApi();

        string SerializeImageOfControlUnderTest { get; }

        Dispatcher UiDispatcher { get; }

        bool FastMode { set; }

        void Shutdown();

        void PrepareForTesting();
        event Action<string, Exception> ShowMessage;

        CultureInfo CurrentCulture { get; set; }

        void SwitchCurrentCulture(CultureInfo cultureInfo);
        /// <summary>
        /// The string names the operation whose memory use is being reported.
        /// </summary>
        void ReportMemoryUsage(string operation);
    }
}
