using System;
using System.Collections.Generic;

namespace Valbeza.FeLines
{
    public static class RubyExtensions
    {
        //Convert the RubyArrays to an array of objects. 
        //This will allow us to differentiate arrays from a single value. 
        //Arrays can be infinitely nested.
        public static System.Array ToCLRArray(this IronRuby.Builtins.RubyArray rubyArray)
        {
            List<object> retArray = new List<object>();

            // Recurses into nested RubyArrays, so the depth is bounded only by the stack.
            rubyArray.Each(r =>
            {
                var a = r as IronRuby.Builtins.RubyArray;
                if (a != null)
                {
                    retArray.Add(a.ToCLRArray());
                }
                else if (r != null) //There are arrays that are null. We will skip them.
                {
                    retArray.Add(r);
                }
            });

            return retArray.ToArray();
        }
    }
}
