using System;
using Mpl.Run;

namespace MplPrelude
{
    /// <summary>
    /// The language's optional value: Just x holds x, null stands for nothing.
    /// </summary>
    [Serializable]
    public class Just : Tag
    {
        public object Field1;

        public Just(object value) : base(0)
        {
            Field1 = value;
        }

        public override string ToString()
        {
            return DynamicType.MplConcat3("(Just ", Field1, ")");
        }
    }
}
