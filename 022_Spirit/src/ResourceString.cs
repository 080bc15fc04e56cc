using System;
using System.Windows.Markup;

namespace Spirit
{
    /// <summary>
    /// Holds a string value that can be given as element content in XAML.
    /// </summary>
    [ContentProperty("Value")]
    public class ResourceString
    {
        /// <summary>
        /// The string value.
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// ResourceString constructor.
        /// </summary>
        public ResourceString()
        {
        }
    }
}
