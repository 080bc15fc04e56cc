/*
 * Joins the service, message-box and dialog contracts with methods that show info or errors and
 * write text.
 */
using Valbeza.Wpf;
using Valbeza.Services;

namespace Valbeza.FeLines
{
    public interface IResponseHandler : IService, IMessageBoxManager, IDialogManager
    {
        void ShowInfo(string message);

        void ShowError(string error);

        void Write(string message);

        void WriteLine(string line);
    }
}
