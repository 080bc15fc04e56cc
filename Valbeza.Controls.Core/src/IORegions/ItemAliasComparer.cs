/*
 * Equality comparer for items by Alias, ordinal with or without case. Equals and GetHashCode use
 * the same StringComparer, so equal aliases always hash alike in sets and dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>Compares input/output items by alias, with or without case.</summary>
    public class ItemAliasComparer : IEqualityComparer<IItemAlias>
    {
        private readonly StringComparer _comparer;

        public ItemAliasComparer(bool ignoreCase)
        {
            _comparer = ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
        }

        public bool Equals(IItemAlias x, IItemAlias y)
        {
            return ReferenceEquals(x, y) || (x != null && y != null && _comparer.Equals(x.Alias, y.Alias));
        }

        public int GetHashCode(IItemAlias item)
        {
            // A null item and a null alias both hash to 0.
            return item == null || item.Alias == null ? 0 : _comparer.GetHashCode(item.Alias);
        }
    }
}
