/*
 * Keeps an ordered list of alias strings, filled either from a given list or from the aliases of
 * an input collection, and returns them by position.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.IO;

namespace Spirit.AutomationService
{
    public class AutomationSpiritAliasesList
    {
        private readonly List<string> _aliases;
        public AutomationSpiritAliasesList(List<string> aliasesList)
        {
            _aliases = new List<string>();
            if (aliasesList != null)
            {
                // The caller's list is kept by reference, so later changes to it show here.
                _aliases = aliasesList;
            }
        }

        public AutomationSpiritAliasesList(IIOItemCollection inputs)
        {
            _aliases = new List<string>();
            if (inputs != null)
            {
                foreach (IIOItem input in inputs)
                {
                    // Every input must be an IOItem, or this cast throws.
                    IOItem ioItem = (IOItem)input;
                    _aliases.Add(ioItem.Alias);
                }
            }
        }

        public int Count
        {
            get
            {
                if (_aliases == null)
                {
                    return 0;
                }
                return _aliases.Count;
            }
        }

        /// <summary>
        /// With three aliases, index 2 returns the last one, while 3 or -1 returns null.
        /// </summary>
        public string GetAliasByIndex(int index)
        {
            if (index >= 0 && Count > index)
            {
                return _aliases[index];
            }
            return null;
        }
    }
}
