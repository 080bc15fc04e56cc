/*
 * Passes general and per-alias warnings and errors from automation clients on to the wrapped
 * conflicts collection. Each call swallows any exception, so a failure inside the collection never
 * reaches the client, and nothing signals whether the entry was recorded.
 */
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Controls.IO;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritInputsOutputsConflicts : IMathcadPrimeInputsOutputsConflicts
    {
        private readonly IInputOutputItemsConflicts _conflicts;
        /// <summary>
        /// NotNull is only an annotation; a null argument is stored as given, and later calls then
        /// fail silently.
        /// </summary>
        public AutomationSpiritInputsOutputsConflicts([NotNull] IInputOutputItemsConflicts conflicts)
        {
            _conflicts = conflicts;
        }

        public void AddGeneralWarning(string warningArg)
        {
            try
            {
                _conflicts.AddGeneralWarning(warningArg);
            }
            catch { }
        }

        public void AddGeneralError(string errorArg)
        {
            try
            {
                _conflicts.AddGeneralError(errorArg);
            }
            catch { }
        }

        public void AddItemWarning(string aliasArg, string warningArg)
        {
            try
            {
                _conflicts.AddItemWarning(aliasArg, warningArg);
            }
            catch
            {}
        }

        public void AddItemError(string aliasArg, string errorArg)
        {
            try
            {
                _conflicts.AddItemError(aliasArg, errorArg);
            }
            catch
            {}
        }
    }
}
