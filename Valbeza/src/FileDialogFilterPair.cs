using System.Collections.Generic;
using System.Linq;

namespace Valbeza
{
    /// <summary>One entry of a file dialog's filter ("Text (*.txt)|*.txt") and the extension it stands for.</summary>
    public class FileDialogFilterPair
    {
        public string FilterString { get; set; }
        public string Extension { get; set; }
    }

    public static class FileDialogFilterPairExtensions
    {
        /// <summary>The filter of a file dialog: the entries joined by '|', in order, so that FilterIndex n is the n-th entry.</summary>
        public static string ToFilterString(this IEnumerable<FileDialogFilterPair> filters)
        {
            return string.Join("|", filters.Select(filter => filter.FilterString));
        }
    }
}
