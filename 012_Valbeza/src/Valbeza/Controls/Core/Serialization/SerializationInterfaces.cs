namespace Valbeza.Controls.Core.Serialization
{
    using System;

    /// <summary>What a package is written by.</summary>
    public interface ISerializationHelper
    {
        string ProductName { get; }
    }

    /// <summary>The holder of the regions that a serialization strategy writes (the document).</summary>
    public interface IS11NProvider
    {
    }
}
