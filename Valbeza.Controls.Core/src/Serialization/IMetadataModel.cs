namespace Valbeza.Controls.Core.Serialization
{
    using System;

    /// <summary>The document's core properties; Version rises with each save.</summary>
    public interface IMetadataModel
    {
        string Creator { get; }
        DateTime Created { get; }
        DateTime Modified { get; }
        int Version { get; }

        /// <summary>Records a save of the document: the next version, modified now.</summary>
        void MarkSaved();
    }
}
