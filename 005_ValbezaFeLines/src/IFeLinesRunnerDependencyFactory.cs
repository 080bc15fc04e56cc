/*
 * Creates the host, executioner, FeLines object, customer test, results manager, command parser
 * and input reader.
 */
using System.Windows.Threading;
using System.IO;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public interface IFeLinesRunnerDependencyFactory
    {
        IApplicationHost CreateApplicationHost();
        /// <summary>
        /// The dispatcher comes through a Func, so it can be fetched later rather than at creation.
        /// </summary>
        IFeLinesExecutioner CreateExecutioner(System.Func<Dispatcher> func, IResponseHandler responseHandler);
        /// <summary>
        /// Takes an existing host, so the host must be created first.
        /// </summary>
        IFeLines CreateFeLines(IApplicationHost appHost);
        ICustomerTest CreateCustomerTest();
        IResultsManager CreateResultsManager();
        ICommandParser CreateCommandParser();
        TextReader GetInputReader();
    }
}
