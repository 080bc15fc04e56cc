/*
 * Supplies the FeLines runner's dependencies. Each Create method returns a new instance, except
 * CreateCommandParser, which returns the shared CommandParser.Default, and GetInputReader returns
 * the console's input reader. CreateFeLines passes the given host directly to the FeLines
 * constructor.
 */
using System;
using System.IO;
using System.Windows.Threading;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public class FeLinesRunnerDependencyFactory : IFeLinesRunnerDependencyFactory
    {
        public IApplicationHost CreateApplicationHost()
        {
            return new ApplicationHost();
        }

        public IFeLinesExecutioner CreateExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
        {
            return new FeLinesExecutioner(clientDispatcherGetter, responseHandler);
        }

        public IFeLines CreateFeLines(IApplicationHost appHost)
        {
            return new FeLines(appHost);
        }

        public ICustomerTest CreateCustomerTest()
        {
            return new CustomerTest();
        }

        public IResultsManager CreateResultsManager()
        {
            return new ResultsManager();
        }

        public ICommandParser CreateCommandParser()
        {
            return CommandParser.Default;
        }

        public TextReader GetInputReader()
        {
            return Console.In;
        }
    }
}
