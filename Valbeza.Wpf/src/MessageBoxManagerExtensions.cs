using System.Windows;

namespace Valbeza.Wpf
{
    public static class MessageBoxManagerExtensions
    {
        /// <summary>Shows the error under the application's name.</summary>
        public static MessageBoxResult ShowError(this IMessageBoxManager messages, string msg)
        {
            return messages.ShowError(msg, WpfUtils.ApplicationFullName);
        }
    }
}
