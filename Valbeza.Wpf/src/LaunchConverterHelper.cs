using System;
using System.IO;
using Valbeza.Services;

namespace Valbeza.Wpf
{
    /// <summary>Whether the worksheet converter (WorksheetConverter.exe) is installed beside the program.</summary>
    public static class LaunchConverterHelper
    {
        public const string ConverterExe = "WorksheetConverter.exe";

        /// <summary>True when the converter is there; else false, after telling the user when <paramref name="showMessage"/> is set.</summary>
        public static bool IsConversionAvailable(bool showMessage)
        {
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConverterExe)))
                return true;
            var messages = showMessage ? AppServiceRegistry.GetService<IMessageBoxManager>() : null;
            if (messages != null)
                messages.ShowError("The worksheet converter (" + ConverterExe + ") is not installed.", WpfUtils.ApplicationFullName);
            return false;
        }
    }
}
