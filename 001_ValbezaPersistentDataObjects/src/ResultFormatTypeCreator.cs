/*
 * Maps old-format result format settings onto the current resultFormatType. The number notation
 * decides which number-format object is built; precision is capped and the imaginary unit letter
 * is carried over. Matrix and unit options are copied field by field. One entry point takes the
 * interface-based format; the other takes the deserialized MC14resultFormatType and also records
 * whether a table format was present.
 */
using System;
using System.Linq;

using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;

namespace Valbeza.PersistentDataObjects
{
    public static class ResultFormatTypeCreator
    {

        /// <summary>
        /// General, Decimal, Engineering and Scientific each copy their matching settings, and
        /// Fraction yields an empty general format. A null input or any other notation gives null.
        /// </summary>
        private static object ConvertNumberFormat(IMathcad14NumberFormat numberFormat)
        {
            if (numberFormat == null) return null;
            object numberFormatObject = null;
            switch (numberFormat.NumberFormatNotation)
            {
                case Mathcad14NumberFormatNotation.General:
                    numberFormatObject = new resultFormatTypeGeneral
                    {
                        exponentialthreshold = numberFormat.ExponentialThreshold.ToString(),
                        precision = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        useengineeringformat = numberFormat.ShowExponentsInEngineeringFormat,
                        imaginaryvalue = ConvertImaginaryValue(numberFormat.Imaginary)
                    };
                    break;
                case Mathcad14NumberFormatNotation.Decimal:
                    numberFormatObject = new resultFormatDecimalType
                    {
                        precision = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        imaginaryvalue = ConvertImaginaryValue(numberFormat.Imaginary)
                    };
                    break;
                case Mathcad14NumberFormatNotation.Engineering:
                    numberFormatObject = new resultFormatEngineeringType
                    {
                        precision = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        useenotation = numberFormat.ShowExponentsAsE,
                        imaginaryvalue = ConvertImaginaryValue(numberFormat.Imaginary)
                    };
                    break;
                case Mathcad14NumberFormatNotation.Scientific:
                    numberFormatObject = new resultFormatScientificType
                    {
                        precision = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        useenotation = numberFormat.ShowExponentsAsE,
                        imaginaryvalue = ConvertImaginaryValue(numberFormat.Imaginary)
                    };
                    break;
                case Mathcad14NumberFormatNotation.Fraction:
                    numberFormatObject = new resultFormatTypeGeneral();
                    break;
            }
            return numberFormatObject;
        }

        private static resultFormatGeneralTypeImaginaryvalue ConvertImaginaryValue(string imaginary)
        {
            // A missing value means i. The text is parsed ignoring case, so "J" gives j, and text
            // that names no member makes Enum.Parse throw. Any other parsed member trips a debug
            // assertion and falls back to i.
            if (imaginary == null) return resultFormatGeneralTypeImaginaryvalue.i;
            var imaginaryMc14 = (MC14resultFormatGeneralTypeImaginaryvalue)Enum.Parse(typeof(MC14resultFormatGeneralTypeImaginaryvalue), imaginary, true /*ignore case*/);
            switch (imaginaryMc14)
            {
                case MC14resultFormatGeneralTypeImaginaryvalue.i:
                    return resultFormatGeneralTypeImaginaryvalue.i;
                case MC14resultFormatGeneralTypeImaginaryvalue.j:
                    return resultFormatGeneralTypeImaginaryvalue.j;
            }
            DebugTools.DevAssert(false);
            return resultFormatGeneralTypeImaginaryvalue.i;
        }

        private static string ConvertPrecision(uint precisionMC14)
        {
            // Precision is capped at 15: 20 becomes "15", while 3 stays "3".
            precisionMC14 = Math.Min(precisionMC14, 15);
            return precisionMC14.ToString();
        }

        /// <summary>
        /// Only the nested-array expansion flag is carried over; null stays null.
        /// </summary>
        private static matrixFormatType ConvertMatrixFormat(IMathcad14MatrixFormat matrix)
        {
            if (matrix == null) return null;
            return new matrixFormatType
            {
                expandnestedarrays = matrix.IsExpandedNestedArrays
            };
        }

        /// <summary>
        /// Copies the three unit flags; null stays null.
        /// </summary>
        private static resultFormatTypeUnit ConvertUnitFormat(IMathcad14UnitFormat unit)
        {
            if (unit == null) return null;
            return new resultFormatTypeUnit
            {
                formatunits = unit.IsFormatUnits,
                simplifyunits = unit.IsSimplifyUnits,
                fractionalunitexponent = unit.IsFractionalUnitExponent
            };
        }

        /// <summary>
        /// The interface is passed whole to each converter because it also serves as the number,
        /// matrix and unit format. No table is set by this overload.
        /// </summary>
        public static resultFormatType CreateResultFormat(IMathcad14ResultFormat resultFormat)
        {
            return new resultFormatType
            {
                Item = ConvertNumberFormat(resultFormat),
                matrix = ConvertMatrixFormat(resultFormat),
                numericonly = resultFormat.IsNumericOnly,
                unit = ConvertUnitFormat(resultFormat)
            };
        }

        /// <summary>
        /// A null input gives an empty resultFormatType rather than null. Item becomes null when
        /// the source item is not a number format.
        /// </summary>
        public static resultFormatType CreateResultFormat(MC14resultFormatType mc14ResultsFormat)
        {
            if (mc14ResultsFormat != null)
            {
                return new resultFormatType
                {
                    Item = ConvertNumberFormat(mc14ResultsFormat.Item as IMathcad14NumberFormat),
                    matrix = ConvertMatrixFormat(mc14ResultsFormat.matrix),
                    numericonly = mc14ResultsFormat.numericonly,
                    unit = ConvertUnitFormat(mc14ResultsFormat.unit),
                    table = ConvertResultFormatTypeTable(mc14ResultsFormat.table)
                };
            }

            return new resultFormatType();
        }

        /// <summary>
        /// Only the presence of a table format is kept. Any non-null input yields an empty table
        /// object, which MathTypeCreator tests for.
        /// </summary>
        private static resultFormatTypeTable ConvertResultFormatTypeTable(IMathcad14TableFormat table)
        {
            if (table == null) return null;
            return new resultFormatTypeTable();
        }
    }
}
