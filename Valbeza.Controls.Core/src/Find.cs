using System;

namespace Valbeza.Controls.Core
{
    /// <summary>What a find in the document looks for and which way it goes.</summary>
    [Flags]
    public enum FindOptions
    {
        None = 0,
        FindNext = 1,
        FindPrev = 2,
    }

    /// <summary>Where the last find got to.</summary>
    public enum FindStatus
    {
        Initial,
        NoMatch,
        NotFound,
        SearchedForwardFromStart,
        SearchedBackwardFromEnd,
    }
}
