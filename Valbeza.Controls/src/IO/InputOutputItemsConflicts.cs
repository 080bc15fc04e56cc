/*
 * Collects the warnings and errors about a document's inputs and outputs in four lists, split by
 * whether an issue is general or names an alias and by whether it is an error. Each Add method
 * wraps its arguments in a GeneralIssue or ItemIssue whose IsError flag matches the list it joins:
 * false for warnings, true for errors.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.IO
{
    /// <summary>The issues reported about a document's inputs and outputs, kept by kind in the order reported.</summary>
    public class InputOutputItemsConflicts : IInputOutputItemsConflicts
    {
        /// <summary>
        /// The lists start empty, so callers can enumerate them before anything is reported.
        /// </summary>
        public InputOutputItemsConflicts()
        {
            GeneralWarnings = new List<GeneralIssue>();
            GeneralErrors = new List<GeneralIssue>();
            ItemWarnings = new List<ItemIssue>();
            ItemErrors = new List<ItemIssue>();
        }

        public List<GeneralIssue> GeneralWarnings { get; private set; }
        public List<GeneralIssue> GeneralErrors { get; private set; }
        public List<ItemIssue> ItemWarnings { get; private set; }
        public List<ItemIssue> ItemErrors { get; private set; }

        public void AddGeneralWarning(string message) { GeneralWarnings.Add(new GeneralIssue(message, false)); }
        public void AddGeneralError(string message) { GeneralErrors.Add(new GeneralIssue(message, true)); }
        public void AddItemWarning(string alias, string message) { ItemWarnings.Add(new ItemIssue(alias, message, false)); }
        public void AddItemError(string alias, string message) { ItemErrors.Add(new ItemIssue(alias, message, true)); }
    }
}
