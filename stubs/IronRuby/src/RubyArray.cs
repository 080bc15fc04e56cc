// Stand-in for IronRuby's array type (IronRuby is not served): a list of values.
using System.Collections.Generic;

namespace IronRuby.Builtins
{
    public class RubyArray : List<object>
    {
        public RubyArray()
        {
        }

        public RubyArray(IEnumerable<object> items) : base(items)
        {
        }
    }
}
