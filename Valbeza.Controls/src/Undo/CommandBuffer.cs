using System.Collections.Generic;
using System.Windows.Input;
using Valbeza.Controls.Core;

namespace Valbeza.Undo
{
    /// <summary>
    /// The application's one command buffer: each document keeps its own undo and redo stacks,
    /// and switching documents switches the stacks, so the buffer is seamless across documents.
    /// </summary>
    public static class CommandBuffer
    {
        private sealed class Buffers
        {
            public readonly Stack<ICommand> Undo = new Stack<ICommand>();
            public readonly Stack<ICommand> Redo = new Stack<ICommand>();
        }

        private static readonly Dictionary<IEngineeringDocument, Buffers> BuffersByDocument =
            new Dictionary<IEngineeringDocument, Buffers>();

        private static Buffers _current = new Buffers();

        /// <summary>Makes the document's undo and redo stacks the current ones, creating them on first use.</summary>
        public static void SwitchBuffer(IEngineeringDocument document)
        {
            if (!BuffersByDocument.TryGetValue(document, out _current))
            {
                _current = new Buffers();
                BuffersByDocument.Add(document, _current);
            }
        }

        /// <summary>Drops every document's stacks.</summary>
        public static void Reset()
        {
            BuffersByDocument.Clear();
            _current = new Buffers();
        }
    }
}
