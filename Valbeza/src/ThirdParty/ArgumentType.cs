using System;

namespace Valbeza.ThirdParty
{
    /// <summary>
    /// Bitflag. Defines multiplicity and duplication behaviour for a command line argument
    /// </summary>
    [Flags]
    public enum ArgumentType : int
    {
        /// <summary>
        /// Argument must exist exactly once
        /// </summary>
        Required = 1,
        /// <summary>
        /// Multiple definitions of the argument will cause a fatal CommandLineParseException
        /// </summary>
        Unique = 2,
        /// <summary>
        /// The argument may exist multiple times
        /// </summary>
        Multiple = 4,
        /// <summary>
        /// The argument may not exist
        /// </summary>
        AtMostOnce = 0,
        /// <summary>
        /// Multiple definitions of the argument will be resolved by new values overwriting old ones, no CommandLineParseException will be thrown
        /// </summary>
        LastOccurenceWins = 4,
        /// <summary>
        /// Bitmask combining Mutiple and Unique flags
        /// </summary>
        MultipleUnique = Multiple | Unique,
    }
}
