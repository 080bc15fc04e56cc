/*
 * Lets automation clients read scalar input and output states by position or by alias. Each query
 * resolves an item and reads its state through the extension methods, which turn a missing item or
 * state into an error code. Every query returns that code as an int, and any exception becomes
 * GENERAL_ERROR with NaN and null outputs. The alias lookups build dictionaries on first use and
 * keep them from then on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Mcp = Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    internal static class ScalarStateExtensions
    {
        /// <summary>
        /// Same result contract as GetScalarState, but it reads OriginalScalarState instead of the
        /// current state.
        /// </summary>
        public static IOManagerErrorCode GetOriginalScalarState(this IScalarItemWithOriginalState item, out double originalValue,
            out string originalUnits)
        {
            originalValue = double.NaN;
            originalUnits = null;

            if (item == null)
            {
                return IOManagerErrorCode.ITEM_NOT_EXISTS;
            }

            if (item.OriginalScalarState == null)
            {
                return IOManagerErrorCode.GENERAL_ERROR;
            }

            originalValue = item.OriginalScalarState.Value;
            originalUnits = item.OriginalScalarState.Units;

            return item.OriginalScalarState.ErrorCode;
        }

        /// <summary>
        /// Gives ITEM_NOT_EXISTS for a null item and GENERAL_ERROR when the item has no scalar
        /// state; otherwise it gives the state's own error code. The value is NaN and the units
        /// null unless a state exists.
        /// </summary>
        public static IOManagerErrorCode GetScalarState(this IScalarItem item, out double value,
          out string units)
        {
            value = double.NaN;
            units = null;

            if (item == null)
            {
                return IOManagerErrorCode.ITEM_NOT_EXISTS;
            }

            if (item.ScalarState == null)
            {
                return IOManagerErrorCode.GENERAL_ERROR;
            }

            value = item.ScalarState.Value;
            units = item.ScalarState.Units;

            return item.ScalarState.ErrorCode;
        }
    }

    public class AutomationSpiritInputsOutputsStates : IMathcadPrimeInputsOutputsStates
    {
        private readonly IInputOutputItemsStates _itemsWithStates;

        /// <summary>
        /// Built on the first input alias lookup and reused afterwards; while it is null, lookups
        /// find nothing.
        /// </summary>
        IDictionary<string, IScalarItemWithOriginalState> _inputAliasToItemStatesMap;
        IDictionary<string, IScalarItem> _outputAliasToItemStatesMap;

        public AutomationSpiritInputsOutputsStates(IInputOutputItemsStates itemsWithValues)
        {
            _itemsWithStates = itemsWithValues;
        }

        /// <summary>
        /// Returns 0 when the wrapped states or their list are null, or when reading them throws.
        /// </summary>
        public int ScalarInputsCount
        {
            get
            {
                try
                {
                    if (_itemsWithStates != null && _itemsWithStates.InputItems != null)
                        return _itemsWithStates.InputItems.Count;
                }
                catch { }

                return 0;
            }
        }

        public int ScalarOutputsCount
        {
            get
            {
                try
                {
                    if (_itemsWithStates != null && _itemsWithStates.OutputItems != null)
                        return _itemsWithStates.OutputItems.Count;
                }
                catch { }

                return 0;
            }
        }

        /// <summary>
        /// An index out of range gives a null item, so the result is ITEM_NOT_EXISTS with a null
        /// alias. For example, with 3 inputs, index 3 or -1 gives ITEM_NOT_EXISTS.
        /// </summary>
        public int GetInputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode returnValue;
            try
            {
                returnValue = GetInputItem(indexArg, out aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                returnValue = IOManagerErrorCode.GENERAL_ERROR;
                aliasArg = null;
                valueArg = Double.NaN;
                unitsArg = null;
            }

            return (int)returnValue;
        }

        public int GetOutputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode returnValue;
            try
            {
                returnValue = GetOutputItem(indexArg, out aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                returnValue = IOManagerErrorCode.GENERAL_ERROR;
                aliasArg = null;
                valueArg = Double.NaN;
                unitsArg = null;
            }

            return (int)returnValue;
        }

        /// <summary>
        /// Alias matching uses the default string comparer, so it is case-sensitive. A null alias
        /// makes ContainsKey throw, which is caught here and gives GENERAL_ERROR.
        /// </summary>
        public int GetInputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode returnValue;
            try
            {
                returnValue = GetInputItem(aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                returnValue = IOManagerErrorCode.GENERAL_ERROR;
                valueArg = Double.NaN;
                unitsArg = null;
            }

            return (int)returnValue;
        }

        public int GetOutputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode returnValue;
            try
            {
                returnValue = GetOutputItem(aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                returnValue = IOManagerErrorCode.GENERAL_ERROR;
                valueArg = Double.NaN;
                unitsArg = null;
            }

            return (int)returnValue;
        }
        
        #region Private members

        private IScalarItemWithOriginalState GetInputItem(int idx, out string alias)
        {
            IScalarItemWithOriginalState returnValue = null;
            alias = null;
            // Compares against ScalarInputsCount, which is 0 when the list is null, so an invalid
            // list never gets indexed.
            if ( idx >= 0 && idx < ScalarInputsCount )
            {
                returnValue = _itemsWithStates.InputItems[idx];
                alias = returnValue.Alias;
            }

            return returnValue;
        }

        private IScalarItem GetOutputItem(int idx, out string alias)
        {
            IScalarItem returnValue = null;
            alias = null;
            if ( idx >= 0 && idx < ScalarOutputsCount )
            {
                returnValue = _itemsWithStates.OutputItems[idx];
                alias = returnValue.Alias;
            }

            return returnValue;
        }

        private IScalarItemWithOriginalState GetInputItem(string alias)
        {
            // The map is built only once the list has at least one item. With an empty list it
            // stays null and is checked again on the next call. ToDictionary throws on two items
            // with the same alias; the caller catches that and returns GENERAL_ERROR.
            if (_inputAliasToItemStatesMap == null && _itemsWithStates.InputItems.Any())
            {
                _inputAliasToItemStatesMap =_itemsWithStates.InputItems.ToDictionary(item => item.Alias);
            }

            // An unknown alias gives null, which GetScalarState reports as ITEM_NOT_EXISTS.
            if (_inputAliasToItemStatesMap == null || !_inputAliasToItemStatesMap.ContainsKey(alias))
            {
                return null;
            }

            return _inputAliasToItemStatesMap[alias];
        }

        private IScalarItem GetOutputItem(string alias)
        {
            // Same lazy build as the input map, but over OutputItems.
            if (_outputAliasToItemStatesMap == null && _itemsWithStates.OutputItems.Any())
            {
                _outputAliasToItemStatesMap = _itemsWithStates.OutputItems.ToDictionary(item => item.Alias);
            }

            if (_outputAliasToItemStatesMap == null || !_outputAliasToItemStatesMap.ContainsKey(alias))
            {
                return null;
            }

            return _outputAliasToItemStatesMap[alias];
        }

        #endregion
    }

}
