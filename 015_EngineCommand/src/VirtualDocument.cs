/*
 * Keeps a windowless worksheet in step with a calculation engine. A list of Region records mirrors
 * the engine's node handles in order, and a cursor index (0 to Count) marks where edits and moves
 * apply. Each edit calls the engine first and then updates the local list and cursor, so both stay
 * in the same order. Value queries copy the engine's result dictionaries and turn "%result" into a
 * Value. Waits poll the engine, and they only wait for values once StartWorkers has run. The Note
 * methods build test assertion lines from the regions' requests, errors and values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Engine.Misc;
using Mathcad.Automation;

namespace Engine.Command
{
    /// <summary>What the script commands read of a document.</summary>
    public interface IDocument
    {
        IRegion ToRegion(int tag);
        IDictionary PeekValue(int location);
        object GetOption(string name);
        bool IsSymbolicRequest(int location);
    }

    /// <summary>A region of a document: an engine node with the request it holds.</summary>
    public interface IRegion
    {
        int Handle { get; }
        string GetUserAlias();
    }

    /// <summary>
    /// A worksheet without a window: an ordered list of regions, each an engine node, and a
    /// cursor between them (0 to ActiveSize). Requests go to the engine; values come back as
    /// result dictionaries whose "%result" is an automation Value.
    /// </summary>
    public class VirtualDocument : IDocument
    {
        /// <summary>
        /// Keeps one engine node handle with the text it was given, an optional user alias and an
        /// error message that is stored only here. Request starts as "" so substring checks and
        /// classification never meet null.
        /// </summary>
        class Region : IRegion
        {
            public int m_Handle;
            public string Request = "";
            public string Alias;
            public string OtherError;
            public int Handle { get { return m_Handle; } }
            /// <summary>
            /// The fallback alias is the handle's low 16 bits as four hex digits, so handle 0x12345
            /// gives "2345". ToRegion uses the same mask to find a region from such a tag.
            /// </summary>
            public string GetUserAlias() { return Alias ?? string.Format("{0:x4}", m_Handle & 0xffff); }
        }

        /// <summary>
        /// Read only by the constructor, so changing it affects documents created afterwards and
        /// not existing ones.
        /// </summary>
        public static int DefaultWorkerThreads = 1;

        readonly string m_Name;
        readonly IEngine m_Engine;
        readonly List<Region> m_Regions = new List<Region>();
        /// <summary>
        /// Ranges from 0 to m_Regions.Count. The value Count means after the last region, where At
        /// throws.
        /// </summary>
        int m_Cursor;
        /// <summary>
        /// Set only by StartWorkers and StopWorkers. When it is false, the wait methods do not wait
        /// for a value to appear.
        /// </summary>
        bool m_UsingWorkers;
        UnitSystem m_UnitSystem = UnitSystem.SI;

        public VirtualDocument(string name, string assemblyPath, string appData)
        {
            m_Name = name;
            // Each document owns its own engine, and Unload disposes it.
            m_Engine = CommandUtils.NewEngine(assemblyPath, appData);
            m_Engine.SetNumThreads(DefaultWorkerThreads);
        }

        public string Name { get { return m_Name; } }
        public int Cursor { get { return m_Cursor; } }
        public int ActiveSize { get { return m_Regions.Count; } }
        public int WorkerThreads { get { return m_Engine.GetNumThreads(); } set { m_Engine.SetNumThreads(value); } }
        public bool UsingWorkers { get { return m_UsingWorkers; } }
        public UnitSystem UnitSystem { get { return m_UnitSystem; } }
        /// <summary>
        /// Only builds the text from the enum name, so SI gives "(import-unit-system SI)". Nothing
        /// here sends it to the engine.
        /// </summary>
        public string ImportRequest { get { return string.Format("(import-unit-system {0})", m_UnitSystem); } }

        public void UpdateImportRequest(UnitSystem us)
        {
            m_UnitSystem = us;
            // Keeps the local field and the engine's "unit_system" option in step, so
            // ImportRequest reflects the new system.
            m_Engine.SetOption("unit_system", us.ToString());
        }

        Region At(int location)
        {
            // Both negative positions and the cursor-at-end position fail here with
            // RequestFailure.
            if (location < 0 || location >= m_Regions.Count)
                throw new RequestFailure("No region at position {0}.", location);
            return m_Regions[location];
        }

        public IRegion ToRegion(int tag)
        {
            // Linear scan that returns the first region whose low 16 bits equal the tag, or null
            // if none match. Handles that differ only in their high bits collide, and the earlier
            // one wins.
            foreach (Region r in m_Regions)
                if ((r.m_Handle & 0xffff) == tag) return r;
            return null;
        }

        // --- editing

        /// <summary>
        /// Puts an RL request (the script translates Mathcad and MuPad input first) into the
        /// document at the cursor as the mode says.
        /// </summary>
        public void StartRequest(ref string request, EditingModeName mode, string value_spec)
        {
            // The handle of the region just before the cursor is the anchor for adding after or as
            // a child. It is 0 when the cursor is at the start.
            int prev = m_Cursor > 0 ? m_Regions[m_Cursor - 1].m_Handle : 0;
            // Only the add modes below insert r. The update and value modes return before the
            // insert.
            Region r = new Region { Request = request };
            switch (mode)
            {
                // Replaces the request of the region at the cursor, in the engine and in the local
                // record. The cursor does not move, and it throws if the cursor is at the end.
                case EditingModeName.UpdateModeName:
                    {
                        Region old = At(m_Cursor);
                        m_Engine.Update(old.m_Handle, request, 0, 0);
                        old.Request = request;
                        return;
                    }
                // Changes only the value. The stored Request text stays as it was.
                case EditingModeName.EditValueModeName:
                    m_Engine.SetValue(At(m_Cursor).m_Handle, value_spec);
                    return;
                case EditingModeName.AddBeforeModeName:
                case EditingModeName.AddBeforeAndSetModeName:
                    {
                        // With a region at the cursor, the new one goes before it. At the end
                        // (next is 0) it goes after prev instead. A non-null value_spec selects
                        // the AndSet variants.
                        int next = m_Cursor < m_Regions.Count ? m_Regions[m_Cursor].m_Handle : 0;
                        r.m_Handle = next == 0
                            ? (value_spec == null ? m_Engine.AddAfter(prev, request, 0, 0) : m_Engine.AddAfterAndSet(prev, request, 0, 0, value_spec))
                            : (value_spec == null ? m_Engine.AddBefore(next, request, 0, 0) : m_Engine.AddBeforeAndSet(next, request, 0, 0, value_spec));
                        break;
                    }
                case EditingModeName.AddChildModeName:
                case EditingModeName.AddChildAfterModeName:
                    // Adds under the region before the cursor, using the same prev anchor as the
                    // default mode.
                    r.m_Handle = value_spec == null ? m_Engine.AddChild(prev, request, 0, 0) : m_Engine.AddChildAndSet(prev, request, 0, 0, value_spec);
                    break;
                case EditingModeName.AddRegionAfterModeName:
                    // Creates a region node without passing the request text to the engine.
                    r.m_Handle = m_Engine.AddRegionAfter(prev, 0);
                    break;
                case EditingModeName.AddRegionBeforeModeName:
                    r.m_Handle = m_Cursor < m_Regions.Count ? m_Engine.AddRegionBefore(m_Regions[m_Cursor].m_Handle, 0) : m_Engine.AddRegionAfter(prev, 0);
                    break;
                default:
                    r.m_Handle = value_spec == null ? m_Engine.AddAfter(prev, request, 0, 0) : m_Engine.AddAfterAndSet(prev, request, 0, 0, value_spec);
                    break;
            }
            // Inserts at the cursor and steps past the new region, so repeated adds keep their
            // order. For example, with 3 regions and the cursor at 2, the new region lands at 2
            // and the cursor becomes 3.
            m_Regions.Insert(m_Cursor, r);
            m_Cursor++;
        }

        /// <summary>Starts a request after the last region, outside the script's regions.</summary>
        public void StartRequest(string request)
        {
            // Adds after the last region in the engine but records nothing in m_Regions. The node
            // is therefore not reachable by location, and DeleteAllRequests does not remove it.
            int prev = m_Regions.Count > 0 ? m_Regions[m_Regions.Count - 1].m_Handle : 0;
            m_Engine.AddAfter(prev, request, 0, 0);
        }

        public void DeleteRequest()
        {
            // The cursor stays where it is, so afterwards it points at the following region. If
            // the deleted region was the last one, the cursor equals Count.
            Region r = At(m_Cursor);
            m_Engine.Remove(r.m_Handle, 0);
            m_Regions.RemoveAt(m_Cursor);
        }

        public void DeleteAllRequests()
        {
            // Removes every recorded node from the engine and resets the cursor to the start.
            foreach (Region r in m_Regions) m_Engine.Remove(r.m_Handle, 0);
            m_Regions.Clear();
            m_Cursor = 0;
        }

        /// <summary>
        /// All four overloads move the region at the cursor. IndexOf(At(location)) equals location
        /// but first checks the range.
        /// </summary>
        public void MoveBefore(int location) { Move(At(m_Cursor), m_Regions.IndexOf(At(location)), true); }
        public void MoveAfter(int location) { Move(At(m_Cursor), m_Regions.IndexOf(At(location)), false); }
        /// <summary>
        /// The IRegion must be one of this document's Region objects. A region from elsewhere gets
        /// index -1, and the indexing in Move then throws.
        /// </summary>
        public void MoveBefore(IRegion r) { Move(At(m_Cursor), m_Regions.IndexOf((Region)r), true); }
        public void MoveAfter(IRegion r) { Move(At(m_Cursor), m_Regions.IndexOf((Region)r), false); }

        /// <summary>
        /// Moves the node in the engine first, then removes r and looks up the target again,
        /// because the removal shifts it when r was before it. For example, with [A,B,C,D], the
        /// cursor on A and MoveAfter(2): removing A gives [B,C,D], C is at 1, A is inserted at 2 to
        /// give [B,C,A,D], and the cursor becomes 2.
        /// </summary>
        void Move(Region r, int target, bool before)
        {
            Region t = m_Regions[target];
            if (before) m_Engine.MoveBefore(r.m_Handle, t.m_Handle, 0); else m_Engine.MoveAfter(r.m_Handle, t.m_Handle, 0);
            m_Regions.Remove(r);
            int i = m_Regions.IndexOf(t);
            m_Regions.Insert(before ? i : i + 1, r);
            m_Cursor = m_Regions.IndexOf(r);
        }

        // --- the cursor

        public bool GoTo(int n)
        {
            // Allows n equal to Count, which is the position after the last region. On failure the
            // cursor is left unchanged.
            if (n < 0 || n > m_Regions.Count) return false;
            m_Cursor = n;
            return true;
        }

        public bool GoTo(string alias)
        {
            IRegion r = LookupUserAlias(alias);
            // Returns false for an unknown alias. Only aliases set with SetUserAlias are found,
            // not the hex fallback.
            return r != null && GoTo(m_Regions.IndexOf((Region)r));
        }

        public bool GoNext(int count) { return GoTo(m_Cursor + count); }
        public bool GoBack(int count) { return GoTo(m_Cursor - count); }
        /// <summary>
        /// The list is flat, so up means back and child means forward by the same count.
        /// </summary>
        public bool GoUp(int count) { return GoBack(count); }
        public bool GoChild() { return GoChild(1); }
        public bool GoChild(int count) { return GoNext(count); }

        public void SetUserAlias(int location, string name)
        {
            // The name must be unused by every region, including the one being renamed. This check
            // comes before At, so a used name throws Exception even when the location is also
            // invalid.
            if (LookupUserAlias(name) != null) throw new Exception(string.Format("Alias {0} is already in use.", name));
            At(location).Alias = name;
        }

        public string GetUserAlias(int location) { return At(location).GetUserAlias(); }

        public IRegion LookupUserAlias(string name)
        {
            foreach (Region r in m_Regions)
                if (r.Alias == name) return r;
            return null;
        }

        // --- values

        /// <summary>The engine's result with the value as an automation Value; null if none yet.</summary>
        IDictionary Wrap(IDictionary d)
        {
            // Copies into a new Hashtable so the engine's dictionary is never changed. A null
            // result, meaning no value yet, stays null.
            if (d == null) return null;
            Hashtable h = new Hashtable();
            foreach (DictionaryEntry e in d) h[e.Key] = e.Value;
            object v = h[AbstractValue.ResultKeyString];
            // Converts the raw result to a Value only when it is present and not already a Value.
            if (v != null && !(v is Value)) h[AbstractValue.ResultKeyString] = Value.Create(v);
            return h;
        }

        public IDictionary PeekValue(int location) { return Wrap(m_Engine.PeekValue(At(location).m_Handle, 0)); }
        public IDictionary PeekValue(int location, bool bQuoteForXaml) { return Wrap(m_Engine.PeekValue(At(location).m_Handle, 0, bQuoteForXaml)); }
        public void RegisterComponent(IMathcadComponent c, int id) { m_Engine.RegisterComponent(c, id); }
        public IMathcadComponent LookupComponent(int id) { return m_Engine.LookupComponent(id); }
        public IDictionary PeekValueAt(int location, string name) { return Wrap(m_Engine.GetValueAt(At(location).m_Handle, name)); }
        public IDictionary PeekValueAfter(int location, string name) { return Wrap(m_Engine.GetValueAfter(At(location).m_Handle, name)); }
        public IDictionary PeekValueBefore(int location, string name) { return Wrap(m_Engine.GetValueBefore(At(location).m_Handle, name)); }

        public IValueProxy PeekValueProxy(int location, bool simplified)
        {
            // Returns null when there is no result yet or the result is not a Value.
            IDictionary d = PeekValue(location);
            Value v = d == null ? null : d[AbstractValue.ResultKeyString] as Value;
            return v == null ? null : v.GetProxy(simplified);
        }

        public bool IsReady(int location)
        {
            // Reads the engine's dictionary directly, without Wrap. A region counts as ready once
            // either the "%result" or the "%errors" key is present.
            IDictionary d = m_Engine.PeekValue(At(location).m_Handle, 0);
            return d != null && (d.Contains("%result") || d.Contains("%errors"));
        }

        public bool WaitWithTimeoutAt(int location, bool unused, int millisecs)
        {
            // A negative millisecs means no deadline at all.
            DateTime end = millisecs < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(millisecs);
            // With workers running, this first asks the engine to compute the value
            // asynchronously. The second parameter is not read.
            if (m_UsingWorkers) m_Engine.GetValueAsync(At(location).m_Handle, 0);
            while (!IsReady(location))
            {
                // Without workers, it returns false at the first not-ready check. With workers, it
                // polls every millisecond until the deadline passes.
                if (DateTime.Now > end || !m_UsingWorkers) return false;
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        public bool WaitAllWithTimeout(bool unused, int millisecs)
        {
            bool all = true;
            // Each region gets its own full timeout, so the total wait can reach Count times
            // millisecs. Because &= does not short-circuit, later regions are still waited on
            // after a failure.
            for (int i = 0; i < m_Regions.Count; i++) all &= WaitWithTimeoutAt(i, unused, millisecs);
            return all;
        }

        public void WaitUpToDateWithTimeout(int millisecs) { m_Engine.WaitUpToDateWithTimeout(millisecs); }

        public void TouchValue(int location) { m_Engine.GetValueAsync(At(location).m_Handle, 0); }
        public void TouchAllValues() { for (int i = 0; i < m_Regions.Count; i++) TouchValue(i); }
        public void TreatAsReady(int location) { m_Engine.TreatAsReady(At(location).m_Handle); }
        public void ProtectRegionValue(int location) { m_Engine.ProtectRegionValue(At(location).m_Handle); }

        public string RegionRequestStringAt(int location) { return At(location).Request; }
        public RegionClassification ClassifyRegionRequestAt(int location) { return CommandUtils.ClassifyRegion(At(location).Request); }
        /// <summary>
        /// A plain substring test on the stored request text.
        /// </summary>
        public bool IsSymbolicRequest(int location) { return At(location).Request.Contains("symeval"); }

        public string GetOtherErrorMessageAt(int location) { return At(location).OtherError; }
        public void SetOtherErrorMessageAt(int location, string message) { At(location).OtherError = message; }

        public string DependenciesString(int location) { return Join(m_Engine.GetDependencies(At(location).m_Handle), false); }
        public string VariableDependenciesString(int location) { return Join(m_Engine.GetDependencies(At(location).m_Handle), true); }
        public string DependentsString(int location, string name) { return Join(m_Engine.GetDependents(name, At(location).m_Handle), false); }
        public string VariableDependentsString(int location, string name) { return Join(m_Engine.GetDependents(name, At(location).m_Handle), true); }

        /// <summary>Comma-joined names, sorted; variables only: those prefixed by mc_.</summary>
        static string Join(IList l, bool variablesOnly)
        {
            List<string> names = new List<string>();
            if (l != null)
                foreach (object o in l)
                    if (!variablesOnly || o.ToString().StartsWith("mc_")) names.Add(o.ToString());
            names.Sort(StringComparer.Ordinal);
            return string.Join(",", names.ToArray());
        }

        public string BuiltinVariablesString()
        {
            // Builtins are available only when the engine also implements IBuiltin. Otherwise this
            // returns an empty string.
            IBuiltin b = m_Engine as IBuiltin;
            return b == null ? "" : Join(b.GetBuiltins(), false);
        }

        public void SetVariable(string name, object value)
        {
            IBuiltin b = m_Engine as IBuiltin;
            if (b == null) throw new RequestFailure("The engine has no variables to set.");
            b.SetVariable(name, value);
        }

        // --- the engine's state

        public void StartWorkers() { m_Engine.StartWorkers(); m_UsingWorkers = true; }
        /// <summary>
        /// Clears the flag, so later waits return false on any region that is not ready.
        /// </summary>
        public void StopWorkers() { m_Engine.StopWorkers(); m_UsingWorkers = false; }
        public void RestartWorkers() { StopWorkers(); StartWorkers(); }
        public bool AutoCalcEnabled() { return m_Engine.GetAutoCalc(); }
        public void SetAutoCalcEnabled(bool b) { m_Engine.SetAutoCalc(b); }
        public bool GetSynchronousCallbacks() { return m_Engine.GetSynchronousCallbacks(); }
        public void SetSynchronousCallbacks(bool b) { m_Engine.SetSynchronousCallbacks(b); }
        public int GetMessageQueueSize() { return m_Engine.GetMessageQueueSize(); }
        public bool IsBusy() { return m_Engine.IsBusy; }
        public bool IsUpToDate() { return m_Engine.IsUpToDate; }
        public object GetOption(string name) { return m_Engine.GetOption(name); }
        public void SetOption(string name, object value) { m_Engine.SetOption(name, value); }
        public string GetEngineVersion() { return m_Engine.GetVersion(); }

        // --- show, peek

        public void NoteDocumentStateForTesting(StringNoticer sn, bool waitValue, bool waitState)
        {
            // Writes the size assertion and then each region under its absolute index. The
            // waitState parameter is not read.
            sn(string.Format("assert size = {0}", ActiveSize));
            for (int i = 0; i < m_Regions.Count; i++) NoteRegion(sn, i, waitValue, i.ToString());
        }

        public void NoteDocumentStateForTestingAt(StringNoticer sn, int location, bool waitValue, bool waitState, bool prefer_relative)
        {
            // With prefer_relative, the region at the cursor is labelled "." instead of its index.
            NoteRegion(sn, location, waitValue, prefer_relative && location == m_Cursor ? "." : location.ToString());
        }

        public void NoteDocumentStateNearbyForTesting(StringNoticer sn, bool waitValue, bool waitState, bool prefer_relative)
        {
            sn(string.Format("assert cursor = {0}", m_Cursor));
            // Covers from cursor-1 to cursor+1, clamped to the list. Relative labels use an
            // explicit sign: with the cursor at 0 among 3 regions, the labels are "." and "+1".
            for (int i = Math.Max(0, m_Cursor - 1); i <= Math.Min(m_Regions.Count - 1, m_Cursor + 1); i++)
                NoteRegion(sn, i, waitValue, prefer_relative ? (i == m_Cursor ? "." : string.Format("{0:+0;-0}", i - m_Cursor)) : i.ToString());
        }

        /// <summary>The assertions that hold for one region now: its input, and its value or error.</summary>
        void NoteRegion(StringNoticer sn, int i, bool wait, string where)
        {
            // The wait has no deadline, but it only blocks while workers are running.
            if (wait) WaitWithTimeoutAt(i, false, -1);
            sn(string.Format("assert input {0} = {1}", where, CommandUtils.ToTestLiteral(At(i).Request)));
            IDictionary d = PeekValue(i);
            // An error takes precedence over a value. With neither, only the input assertion is
            // written.
            Exception e = CommandUtils.SelectPrimaryErrorFromDictionary(d);
            if (e != null)
                sn(string.Format("assert errmsg {0} = {1}", where, CommandUtils.ToTestLiteral(CommandUtils.ToErrMsgString(e))));
            else if (d != null && d[AbstractValue.ResultKeyString] is Value)
                sn(string.Format("assert value {0} = {1}", where, CommandUtils.ToXML((Value)d[AbstractValue.ResultKeyString], true)));
        }

        public void Unload()
        {
            // Disposes the engine, after which the document cannot be used.
            m_Engine.Dispose();
        }
    }
}
