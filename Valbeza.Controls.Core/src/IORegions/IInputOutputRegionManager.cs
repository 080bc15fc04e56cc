using System;
using System.Collections.Generic;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>Which input values the states hold.</summary>
    public enum GetInputValueTypes
    {
        ExcludeToleranceValues,
    }

    /// <summary>Which output values the states hold.</summary>
    public enum GetOutputValueTypes
    {
        ExcludeToleranceValues,
    }

    /// <summary>A designated string value.</summary>
    public interface IStringItem : IIOItem
    {
        IStringState StringState { get; }
    }

    /// <summary>
    /// The designated inputs and outputs of a document: reads their values, sets the inputs, and
    /// collects their states for a save.
    /// </summary>
    public interface IInputOutputRegionManager
    {
        IIOItemCollection Inputs { get; }
        IIOItemCollection Outputs { get; }
        /// <summary>Seconds a set or read waits for the calculation.</summary>
        int DefaultCalculationTimeout { get; set; }
        /// <summary>Raised with the aliases of the inputs and of the outputs selected in the document.</summary>
        event Action<IEngineeringDocument, List<string>, List<string>> IORegionsSelected;

        IScalarItem InputOutputGetRealValue(string alias, bool isInput);
        IScalarItem InputOutputGetRealValueAs(string alias, bool isInput, string units);
        IMatrixItem InputOutputGetMatrixValue(string alias, bool isInput);
        IMatrixItem InputOutputGetMatrixValueAs(string alias, bool isInput, string units);
        IStringItem InputOutputGetStringValue(string alias, bool isInput);
        ICommonValueItem InputOutputGetCalculatedValue(string alias, bool isInput);
        string InputGetSExprValue(string alias);
        IOManagerErrorCode SetValue(string alias, double value, string units);
        IOManagerErrorCode SetValue(string alias, double[][] value, string units);
        IOManagerErrorCode SetStringValue(string alias, string value);
        IOManagerErrorCode SetSExprValue(string alias, string sexpression);
        IValuesSetter CreateScaledValueSettersCollection();
        /// <summary>
        /// The states of the scalar inputs and outputs once the calculation finished; waitForCalculation
        /// is given the progress of the calculation and tells whether to go on. Null when it does not.
        /// </summary>
        IInputOutputItemsStates CollectScalarInputsOutputsStates(GetInputValueTypes inputTypes, GetOutputValueTypes outputTypes, Func<INotifyProgress, bool> waitForCalculation);
    }
}
