/*
 * Pairs a list of inputs with a list of outputs; CollectScalarInputsOutputsStates builds one after
 * snapshotting each input's state.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    /// <summary>The scalar inputs and outputs of a document with their states.</summary>
    public class InputOutputItemsStates : IInputOutputItemsStates
    {
        public InputOutputItemsStates(IList<IScalarItemWithOriginalState> inputItems, IList<IScalarItem> outputItems)
        {
            // The lists are kept by reference, not copied.
            InputItems = inputItems;
            OutputItems = outputItems;
        }

        public IList<IScalarItemWithOriginalState> InputItems { get; private set; }
        public IList<IScalarItem> OutputItems { get; private set; }
    }
}
