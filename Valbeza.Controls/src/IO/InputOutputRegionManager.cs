/*
 * Keeps two alias collections, inputs and outputs, of IOItems that each point at a worksheet
 * region, and routes value reads and writes through them. Designate and Undesignate add or remove
 * items and set the region's IOTag. Lookups go to the matching collection, with case sensitivity
 * taken from the document's options. Writes go only to inputs: the value becomes an engine spec
 * and is pushed into the region through the worksheet, and the document is marked dirty.
 * Calculation waits are skipped when no engine exists yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// The designated inputs and outputs of a document: reads their values from the engine and
    /// sets the inputs' values in their regions (the region holds the definition with the value, the document is modified).
    /// </summary>
    public class InputOutputRegionManager : IInputOutputRegionManager
    {
        private readonly EngineeringDocument _document;
        private readonly IOItemCollection _inputs = new IOItemCollection();
        private readonly IOItemCollection _outputs = new IOItemCollection();

        public InputOutputRegionManager(EngineeringDocument document)
        {
            _document = document;
            // In seconds; CollectScalarInputsOutputsStates passes it to WaitForCalculation.
            DefaultCalculationTimeout = 30;
        }

        public event Action<IEngineeringDocument, List<string>, List<string>> IORegionsSelected;

        public IIOItemCollection Inputs { get { return _inputs; } }
        public IIOItemCollection Outputs { get { return _outputs; } }
        public int DefaultCalculationTimeout { get; set; }

        /// <summary>Designates the region as an input or output under the alias.</summary>
        public IOItem Designate(string alias, bool isInput, WorksheetRegion region)
        {
            // The callback takes a handle and asks the engine synchronously for its value; because
            // it reads WorksheetControl.Engine, calling it creates the engine if there is none
            // yet.
            var item = new IOItem(alias, isInput, region, h => _document.WorksheetControl.Engine.GetValueSync(h, 0));
            (isInput ? _inputs : _outputs).Add(item);
            // The tag is true for an input and false for an output; Undesignate sets it to null.
            IOTag.SetIsInput(region, isInput);
            return item;
        }

        /// <summary>Takes the region's designation away.</summary>
        public void Undesignate(WorksheetRegion region)
        {
            // Both collections are searched because the region may be in either. ToList snapshots
            // the matches so removing does not disturb the enumeration, and a region designated
            // more than once loses every designation.
            foreach (IOItemCollection items in new[] { _inputs, _outputs })
                foreach (IOItem item in Enumerable.Where<IOItem>(items, i => i.Region == region).ToList())
                    items.Remove(item);
            IOTag.SetIsInput(region, null);
        }

        /// <summary>Tells the listeners which inputs and outputs are selected.</summary>
        public void SelectRegions(IEnumerable<IOItem> items)
        {
            // Copied to a local so a listener leaving between the check and the call cannot leave
            // a null handler.
            var handler = IORegionsSelected;
            if (handler != null)
                handler(_document, items.Where(i => i.IsInput).Select(i => i.Alias).ToList(), items.Where(i => !i.IsInput).Select(i => i.Alias).ToList());
        }

        /// <summary>
        /// Each typed getter returns the same IOItem found by alias in the chosen collection, or
        /// null when the alias is not there.
        /// </summary>
        public IScalarItem InputOutputGetRealValue(string alias, bool isInput) { return Find(alias, isInput); }
        public IScalarItem InputOutputGetRealValueAs(string alias, bool isInput, string units) { return Find(alias, isInput); }
        public IMatrixItem InputOutputGetMatrixValue(string alias, bool isInput) { return Find(alias, isInput); }
        public IMatrixItem InputOutputGetMatrixValueAs(string alias, bool isInput, string units) { return Find(alias, isInput); }
        public IStringItem InputOutputGetStringValue(string alias, bool isInput) { return Find(alias, isInput); }
        public ICommonValueItem InputOutputGetCalculatedValue(string alias, bool isInput) { return Find(alias, isInput); }

        public string InputGetSExprValue(string alias)
        {
            // Only inputs are searched; the result is the region's whole request text.
            IOItem item = Find(alias, true);
            return item == null ? null : item.Region.Expression;
        }

        public IOManagerErrorCode SetValue(string alias, double value, string units)
        {
            // Written with round-trip "R" format in invariant culture, so 1e20 becomes 1E+20 and
            // the decimal point never turns into a comma.
            return Set(alias, EngineValue.Spec(value));
        }

        public IOManagerErrorCode SetValue(string alias, double[][] value, string units)
        {
            // For example, rows {1,2} and {3,4} become (op_matrix 2 2 1 2 3 4).
            return Set(alias, EngineValue.Spec(value));
        }

        public IOManagerErrorCode SetStringValue(string alias, string value)
        {
            // Backslashes and quotes are escaped, so a"b becomes "a\"b".
            return Set(alias, EngineValue.Spec(value));
        }

        public IOManagerErrorCode SetSExprValue(string alias, string sexpression)
        {
            IOItem item = Find(alias, true);
            if (item == null)
                return IOManagerErrorCode.ITEM_NOT_EXISTS;
            // Unlike Set, the expression replaces the region's request as given, without being
            // wrapped in a definition.
            _document.WorksheetControl.UpdateRegion(item.Region, sexpression);
            _document.IsDirty = true;
            return IOManagerErrorCode.NONE;
        }

        public IValuesSetter CreateScaledValueSettersCollection()
        {
            return new InputValuesSetter(this);
        }

        public IInputOutputItemsStates CollectScalarInputsOutputsStates(GetInputValueTypes inputTypes, GetOutputValueTypes outputTypes, Func<INotifyProgress, bool> waitForCalculation)
        {
            // Returns null, changing nothing, when the engine is still busy after
            // DefaultCalculationTimeout seconds.
            if (!WaitForCalculation(DefaultCalculationTimeout))
                return null;
            // Records what each input holds at this moment as its original state.
            foreach (IOItem input in _inputs)
                input.OriginalScalarState = input.ScalarState;
            // New lists are built, so later designations do not change the returned lists; the
            // items themselves are shared.
            return new InputOutputItemsStates(_inputs.Cast<IScalarItemWithOriginalState>().ToList(), _outputs.Cast<IScalarItem>().ToList());
        }

        /// <summary>Waits up to seconds for the engine; false when it is still busy.</summary>
        public bool WaitForCalculation(int seconds)
        {
            // HasEngine is checked first because reading Engine would create an engine just to
            // wait on it.
            return !_document.WorksheetControl.HasEngine || _document.WaitUpToDate(seconds);
        }

        private IOItem Find(string alias, bool isInput)
        {
            // The cast relies on the collections holding only IOItems, which Designate guarantees.
            return (IOItem)(isInput ? _inputs : _outputs).GetItem(alias, _document.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled);
        }

        private IOManagerErrorCode Set(string alias, string valuespec)
        {
            // Only inputs can be set; an output's alias gives ITEM_NOT_EXISTS.
            IOItem item = Find(alias, true);
            if (item == null)
                return IOManagerErrorCode.ITEM_NOT_EXISTS;
            WorksheetControl worksheet = _document.WorksheetControl;
            // GetDefined gives the names the region's node defines. With x defined, a spec of 5
            // becomes (define x 5); with none, the request is the bare spec.
            worksheet.UpdateRegion(item.Region, EngineValue.Definition(worksheet.Engine.GetDefined(item.Region.Handle), valuespec));
            _document.IsDirty = true;
            return IOManagerErrorCode.NONE;
        }
    }
}
