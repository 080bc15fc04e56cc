/*
 * Gives each result XML node the next id from a counter starting at 1 and keeps the node in a
 * dictionary under that id. The static Instance lets callers share one manager, and Clear empties
 * the dictionary and restarts the count.
 */
namespace Valbeza.Calculation.Core
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>Keeps the results that converted math carried, each under the id its math refers to.</summary>
    public interface IResultManager
    {
        uint AddResult(XmlNode result);
    }

    public class ResultManager : IResultManager
    {
        public static readonly ResultManager Instance = new ResultManager();

        private readonly Dictionary<uint, XmlNode> _results = new Dictionary<uint, XmlNode>();
        private uint _nextId = 1;

        public IDictionary<uint, XmlNode> Results { get { return _results; } }

        public uint AddResult(XmlNode result)
        {
            // Post-increment, so the first call returns 1 and the next returns 2.
            uint id = _nextId++;
            _results.Add(id, result);
            return id;
        }

        public void Clear()
        {
            _results.Clear();
            _nextId = 1;
        }
    }
}
