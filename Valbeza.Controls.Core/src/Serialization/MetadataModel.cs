/*
 * Records a document's core properties: the constructor takes the current user and one UTC time
 * for both Created and Modified, and each MarkSaved call moves Version and Modified on.
 */
namespace Valbeza.Controls.Core.Serialization
{
    using System;

    public class MetadataModel : IMetadataModel
    {
        public MetadataModel()
        {
            Creator = Environment.UserName;
            Created = Modified = DateTime.UtcNow;
        }

        public string Creator { get; private set; }
        public DateTime Created { get; private set; }
        public DateTime Modified { get; private set; }
        public int Version { get; private set; }

        public void MarkSaved()
        {
            // Version starts at 0, so the first save gives 1.
            Version++;
            Modified = DateTime.UtcNow;
        }
    }
}
