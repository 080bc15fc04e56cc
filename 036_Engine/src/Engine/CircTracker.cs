/*
 * Gives each distinct object a label "<TypeName N>", numbering objects per runtime type from 0.
 * Seen returns null the first time an object is passed, and returns its stored label on every
 * later call.
 */
using System.Collections.Generic;
using System.Text;

namespace Engine
{
    internal class CircTracker
    {
        private Dictionary<object, string> seen = new Dictionary<object, string>();
        private Dictionary<string, int> counts = new Dictionary<string, int>();
        public CircTracker()
	{
	}
        public string Seen(object o)
	{
	    if (seen.ContainsKey(o)) {
		return seen[o];
	    }
	    string text = o.GetType().ToString();
	    if (counts.ContainsKey(text)) {
		counts[text] = counts[text] + 1;
	    } else {
		counts[text] = 0;
	    }
	    string text_1 = new StringBuilder("<").Append(text).Append(" ").Append(counts[text]).Append(">").ToString();
	    seen[o] = text_1;
	    return null;
	}
    }
}
