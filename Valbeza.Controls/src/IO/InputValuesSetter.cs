/*
 * Queues value assignments as closures keyed by alias, each calling the manager's setter when run,
 * so nothing reaches the worksheet until SetValues. SetValues runs them in the order added,
 * records each outcome against its alias, waits once for calculation, and returns itself so
 * results can be read by index or alias. Aliases lists everything queued, while Count and
 * AllResults reflect the last SetValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    /// <summary>Values gathered by alias, set on the inputs together; each set's outcome is kept by alias.</summary>
    public class InputValuesSetter : IValuesSetter, ISetValueResults
    {
        private readonly InputOutputRegionManager _manager;
        private readonly List<KeyValuePair<string, Func<IOManagerErrorCode>>> _sets = new List<KeyValuePair<string, Func<IOManagerErrorCode>>>();
        private readonly List<KeyValuePair<string, IOManagerErrorCode>> _results = new List<KeyValuePair<string, IOManagerErrorCode>>();

        public InputValuesSetter(InputOutputRegionManager manager)
        {
            _manager = manager;
        }

        public IEnumerable<string> Aliases { get { return _sets.Select(s => s.Key); } }
        /// <summary>
        /// Zero until SetValues has run.
        /// </summary>
        public int Count { get { return _results.Count; } }
        public IEnumerable<IOManagerErrorCode> AllResults { get { return _results.Select(r => r.Value); } }

        public void AddScalarValue(string alias, double value, string units) { Add(alias, () => _manager.SetValue(alias, value, units)); }

        public void AddMatrixValue(string alias, object[,] value, string units)
        {
            var rows = new double[value.GetLength(0)][];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = new double[value.GetLength(1)];
                for (int j = 0; j < rows[i].Length; j++)
                    rows[i][j] = Convert.ToDouble(value[i, j]);
            }
            Add(alias, () => _manager.SetValue(alias, rows, units));
        }

        public void AddStringValue(string alias, string value) { Add(alias, () => _manager.SetStringValue(alias, value)); }
        public void AddSExprValue(string alias, string sexpression) { Add(alias, () => _manager.SetSExprValue(alias, sexpression)); }

        /// <summary>Sets all the values, then waits up to seconds for the calculation.</summary>
        public ISetValueResults SetValues(int seconds)
        {
            // Clearing stops repeated calls from piling up results; the queue is kept, so a second
            // call sets every value again.
            _results.Clear();
            foreach (var set in _sets)
                _results.Add(new KeyValuePair<string, IOManagerErrorCode>(set.Key, set.Value()));
            // Waits once, after all the sets.
            _manager.WaitForCalculation(seconds);
            return this;
        }

        /// <summary>
        /// The index follows the order values were added; an index out of range throws.
        /// </summary>
        public IOManagerErrorCode GetResult(int index) { return _results[index].Value; }

        public IOManagerErrorCode GetResult(string alias)
        {
            // Matches the alias exactly. When an alias was added twice, the first result wins; an
            // unknown alias, or any alias before SetValues, gives ITEM_NOT_EXISTS.
            return _results.Where(r => r.Key == alias).Select(r => r.Value).DefaultIfEmpty(IOManagerErrorCode.ITEM_NOT_EXISTS).First();
        }

        private void Add(string alias, Func<IOManagerErrorCode> set)
        {
            _sets.Add(new KeyValuePair<string, Func<IOManagerErrorCode>>(alias, set));
        }
    }
}
