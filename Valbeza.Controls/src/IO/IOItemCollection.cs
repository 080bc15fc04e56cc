using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    /// <summary>The inputs or the outputs of a document; views over it follow designations as they change.</summary>
    public class IOItemCollection : ObservableCollection<IOItem>, IIOItemCollection
    {
        IEnumerator<IIOItem> IEnumerable<IIOItem>.GetEnumerator()
        {
            return this.Cast<IIOItem>().GetEnumerator();
        }

        public IIOItem GetItem(string alias, bool caseInsensitive)
        {
            StringComparison comparison = caseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Enumerable.FirstOrDefault<IOItem>(this, i => string.Equals(i.Alias, alias, comparison));
        }
    }
}
