/*
 * Collects scalar, matrix, string and expression values by alias, then applies them in one
 * SetValues call. The apply step runs as a delegate through the COM server manager, and its result
 * is wrapped for the client. Every step swallows exceptions. An add that fails is simply lost, and
 * a failed apply returns null instead of a results object.
 */
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritValuesSetter : IMathcadPrimeValuesSetter
    {
        private readonly IValuesSetter _collection;

        public AutomationSpiritValuesSetter(IValuesSetter collection)
        {
            _collection = collection;
        }

        /// <summary>
        /// Values only collect in the wrapped setter here; nothing is applied until SetValues is
        /// called.
        /// </summary>
        public void AddScalarValue(string aliasArg, double valueArg, string unitsArg)
        {
            try
            {
                _collection.AddScalarValue(aliasArg, valueArg, unitsArg);
            }
            catch {}
        }

        public void AddMatrixValue(string aliasArg, object[,] valueArg, string unitsArg)
        {
            try
            {
                _collection.AddMatrixValue(aliasArg, valueArg, unitsArg);
            }
            catch {}
        }

        public void AddStringValue(string aliasArg, string valueArg)
        {
            try
            {
                _collection.AddStringValue(aliasArg, valueArg);
            }
            catch {}
        }

        public void AddSExprValue(string aliasArg, string sexpressionArg)
        {
            try
            {
                _collection.AddSExprValue(aliasArg, sexpressionArg);
            }
            catch {}
        }

        /// <summary>
        /// secondsArg is passed unchanged to the wrapped setter. A null is returned when the
        /// invocation throws, when DoSetValues returns null, or when the result is not an
        /// ISetValueResults.
        /// </summary>
        public IMathcadPrimeSetValueResults SetValues(int secondsArg)
        {
            try
            {
                DelegateFunction0<ISetValueResults> func = () => DoSetValues(secondsArg);
                // DoSetValues runs through the COM server manager at Normal dispatcher priority
                // instead of directly on the calling thread.
                var valueResults = MathcadPrimeComServerManager.Instance.InvokeDelegate(func, System.Windows.Threading.DispatcherPriority.Normal) as ISetValueResults;

                return valueResults != null ? new AutomationSpiritSetValueResults(valueResults) : null;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Turns any exception from the wrapped setter into null, which SetValues then passes on as
        /// a null result.
        /// </summary>
        private ISetValueResults DoSetValues(int seconds)
        {
            try
            {
                return _collection.SetValues(seconds);
            }
            catch { }

            return null;
        }

    }
}
