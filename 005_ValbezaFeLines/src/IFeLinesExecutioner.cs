/*
 * Runs script code. It includes files, defines globals and constants from types, checks and
 * processes code, and reports timeout state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public interface IFeLinesExecutioner
    {
        void IncludeFile(string filePath);

        void DefineGlobalVariable(string variableName, object value);

        void DefineConstants(IEnumerable<Type> types, IEnumerable<Type> typesWithConstants);

        bool IsCodeValid(string code);

        object ProcessCode(string code);

        /// <summary>
        /// Same as the other overload, but also takes the line number of the code.
        /// </summary>
        object ProcessCode(string code, int currentLineNumber);

        void InitializeScriptScope();

        bool AbortedOnTimeoutsCount { get; }

        bool NoTimeout { get; set; }

    }
}
