/*
 * Lets test scripts drive the program's main window. SpiritApplicationApi runs window commands: a
 * new worksheet, closing the active worksheet, or closing the window with all changes dropped. It
 * also builds a SpiritApplicationEventListener in its constructor, so counting starts as soon as
 * the API object exists. The listener hooks four handlers onto the window's document events, and
 * each handler adds one to its event's entry in a dictionary. Scripts read an entry with Count,
 * zero all of them with Reset and detach the listener with Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Spirit;
using Valbeza.Controls;

namespace Valbeza.SpiritAutomation
{
    /// <summary>The whole program under test (its main window), for the scripts.</summary>
    public class SpiritApplicationApi : IPrimeApi
    {
        /// <summary>
        /// The window that every call acts on; it is set once, in the constructor.
        /// </summary>
        private readonly SpiritMainWindow _window;

        public SpiritApplicationApi(SpiritMainWindow window)
        {
            _window = window;
            // The listener is created here, so events are counted from construction on, before any
            // script calls Reset.
            EventListener = new SpiritApplicationEventListener(window);
        }

        public SpiritApplicationEventListener EventListener { get; private set; }

        public FrameworkElement GetUnwrappedActiveRegion()
        {
            // The active document is cast with as, so a document of another type reaches the
            // helper as null.
            return WorksheetControlApi.GetUnwrappedActiveRegion(_window.ActiveDocument as EngineeringDocument);
        }

        /// <summary>A new untitled worksheet, as the New command makes it.</summary>
        public void NewWorksheet()
        {
            // Goes through the window's binding for the New command, with no parameter, rather
            // than building a document directly.
            ApplicationCommands.New.Execute(null, _window);
        }

        /// <summary>Closes the active worksheet, dropping its changes (the window keeps at least one worksheet).</summary>
        public void CloseWorksheetWithoutSave()
        {
            var document = _window.ActiveDocument;
            // With no active document there is nothing to close, and the call does nothing.
            if (document == null) return;
            // The flag is cleared before the close handler runs, so the handler sees the document
            // as unchanged.
            document.IsDirty = false;
            _window.HandleCloseEngineeringDocument(document);
        }

        /// <summary>Drops every worksheet's changes and closes the window.</summary>
        public void CloseWithoutSave()
        {
            // ToList makes a copy of the open-document list, and the loop walks that copy.
            foreach (var document in _window.OpenDocumentsList.ToList())
            {
                document.IsDirty = false;
            }
            // The window is closed only after every document's flag has been cleared.
            _window.Close();
        }
    }

    /// <summary>Counts the main window's document events since the last Reset.</summary>
    public class SpiritApplicationEventListener : System.IDisposable
    {
        private readonly Dictionary<SpiritApplicationEventNames, int> _counts = new Dictionary<SpiritApplicationEventNames, int>();
        private readonly SpiritMainWindow _window;
        /// <summary>
        /// The handlers are kept in fields because unsubscribing needs the same delegate instances;
        /// a new lambda written in Dispose would not match, and the handler would stay attached.
        /// </summary>
        private readonly System.Action<string, string, string, string> _renamed;
        private readonly System.Action<string, string> _closed;
        private readonly System.Action<Valbeza.Controls.Core.IEngineeringDocument> _saved;
        private readonly System.Action<Valbeza.Controls.Core.IEngineeringDocument> _modified;

        public SpiritApplicationEventListener(SpiritMainWindow window)
        {
            _window = window;
            _renamed = (oldPath, oldName, newPath, newName) => Record(SpiritApplicationEventNames.DocumentRenamed);
            _closed = (path, name) => Record(SpiritApplicationEventNames.DocumentClosed);
            _saved = document => Record(SpiritApplicationEventNames.DocumentSaved);
            _modified = document => Record(SpiritApplicationEventNames.DocumentModified);
            window.DocumentRenamed += _renamed;
            window.DocumentClosed += _closed;
            window.DocumentSaved += _saved;
            window.DocumentModified += _modified;
        }

        /// <summary>Stops counting: unhooks the window's events, so a closed window keeps no listener.</summary>
        public void Dispose()
        {
            _window.DocumentRenamed -= _renamed;
            _window.DocumentClosed -= _closed;
            _window.DocumentSaved -= _saved;
            _window.DocumentModified -= _modified;
        }

        public int Count(SpiritApplicationEventNames eventName)
        {
            int count;
            // An event that has not been seen has no key; Count then reports 0 and adds no entry.
            return _counts.TryGetValue(eventName, out count) ? count : 0;
        }

        public void Reset()
        {
            // Clearing the dictionary returns every count to 0, because missing keys read as 0.
            _counts.Clear();
        }

        private void Record(SpiritApplicationEventNames eventName)
        {
            // For the first DocumentSaved, for example, Count reads 0 and 1 is stored.
            _counts[eventName] = Count(eventName) + 1;
        }
    }
}
