using System;
using System.Collections.Generic;
using System.Linq;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// A command whose functionality depends on its parameter: each registered parameter pattern
    /// has its key, and a parameter takes the key of the first pattern that the comparer finds
    /// equal to it.
    /// </summary>
    public class RoutedUICommandWithFunctionalityParameterKey : RoutedUICommandWithFunctionalityKey
    {
        private readonly IEqualityComparer<object> _parameterComparer;
        private readonly List<KeyValuePair<object, EnumFunctionalityKey>> _keys = new List<KeyValuePair<object, EnumFunctionalityKey>>();

        public RoutedUICommandWithFunctionalityParameterKey(string text, string name, Type ownerType, IEqualityComparer<object> parameterComparer)
            : base(text, name, ownerType, EnumFunctionalityKey.FKNone)
        {
            _parameterComparer = parameterComparer ?? EqualityComparer<object>.Default;
        }

        public void AddFunctionalityKeyAccordingParameter(object parameter, EnumFunctionalityKey functionalityKey)
        {
            _keys.Add(new KeyValuePair<object, EnumFunctionalityKey>(parameter, functionalityKey));
        }

        /// <summary>
        /// The key of the parameter; FKNone when no pattern matches. With <paramref name="firstFromAll"/>
        /// false the match must be unique, else FKNone.
        /// </summary>
        public EnumFunctionalityKey GetFunctionalityKeyAccordingParameter(object parameter, bool firstFromAll)
        {
            var matches = _keys.Where(k => _parameterComparer.Equals(k.Key, parameter)).Select(k => k.Value).ToList();
            return matches.Count == 1 || (firstFromAll && matches.Count > 0) ? matches[0] : EnumFunctionalityKey.FKNone;
        }

        /// <summary>Makes the parameter's key the command's key.</summary>
        public void SetFunctionalityKeyAccordingParameter(object parameter)
        {
            FunctionalityKey = GetFunctionalityKeyAccordingParameter(parameter, true);
        }
    }
}
