using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Core
{
    /// <summary>The calculation options a document is saved with.</summary>
    public abstract class DocCalculationOptions : System.Windows.DependencyObject
    {
        public abstract bool IsCalculationsEnabled { get; set; }
    }

    /// <summary>The system variables of a document's calculation.</summary>
    public interface IDocCalculationVariables
    {
        string CurrentWorkingDirectory { get; set; }
    }

    /// <summary>How results are processed while waiting for the calculation.</summary>
    public enum CalcResultsProcessingPriorities
    {
        ShadowResultsProcessingPriority_Send,
    }

    /// <summary>The outcome of loading a document: the error that stopped it, and those of single regions.</summary>
    public class FileLoadResult
    {
        public FileLoadResult(Exception loadException, IList<Exception> deserializationExceptions)
        {
            LoadException = loadException;
            DeserializationExceptions = deserializationExceptions ?? new List<Exception>();
        }

        public Exception LoadException { get; private set; }
        public IList<Exception> DeserializationExceptions { get; private set; }
        public bool ErrorsOccurredWhenLoadingRegions { get { return DeserializationExceptions.Count > 0; } }
    }

    /// <summary>How a document is saved.</summary>
    public interface IDocumentSaveOptions
    {
        bool IsDetachedCopy { get; }
        bool IsHandlingException { get; }
        bool TryGeneratingInputOutputStates { get; }
    }

    /// <summary>The options of an ordinary save by the user.</summary>
    public class RegularSaveOptions : IDocumentSaveOptions
    {
        public static readonly RegularSaveOptions Empty = new RegularSaveOptions(false);
        public static readonly RegularSaveOptions WithStatesGeneration = new RegularSaveOptions(true);

        public RegularSaveOptions(bool tryGeneratingInputOutputStates)
        {
            TryGeneratingInputOutputStates = tryGeneratingInputOutputStates;
        }

        public bool IsDetachedCopy { get { return false; } }
        public bool IsHandlingException { get { return false; } }
        public bool TryGeneratingInputOutputStates { get; private set; }
    }
}
