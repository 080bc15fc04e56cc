/*
 * An IDictionary over a Hashtable in which every key is turned into a string and canonicalized by
 * Labels.Canonicalize before it is stored or looked up, so differently written forms of the same
 * labeled name share one entry. Reads and Contains with a wild key scan the table through
 * Labels.LookupPossiblyWild instead of hashing. Every write path except Clear calls the virtual
 * OnChange before changing the table.
 */
using System;
using System.Collections;

namespace Engine
{
    public class LabeledDictionary : IDictionary
    {
        private Hashtable m_table;
        private bool m_locked;
        public LabeledDictionary(IDictionary d)
	{
	    m_table = new Hashtable(d.Count);
	    m_locked = false;
	    // Going through the indexer canonicalizes each key and fires OnChange once per entry;
	    // source keys that canonicalize alike collapse into one entry, and the last one enumerated
	    // wins.
	    foreach (DictionaryEntry array in d) {
		    this[array.Key] = array.Value;
		}
	}
        public LabeledDictionary(int n)
	{
	    m_table = new Hashtable(n);
	    m_locked = false;
	}
        public LabeledDictionary()
	{
	    m_table = new Hashtable();
	    m_locked = false;
	}
        /// <summary>
        /// Sets the flag reported by IsReadOnly and returns this, so the call can be chained.
        /// </summary>
        public virtual LabeledDictionary Lock()
	{
	    m_locked = true;
	    return this;
	}
        public virtual void OnChange()
	{
	}
        public virtual bool IsFixedSize {
	    get {
		return false;
	    }
	}
        public virtual bool IsReadOnly {
	    get {
		return m_locked;
	    }
	}
        public virtual object this[object key] {
	    get {
		bool wild = default(bool);
		string text = Engine.Labels.Canonicalize(key.ToString(), ref wild);
		// A missing non-wild key yields null, as Hashtable does.
		if (!wild) {
		    return m_table[text];
		} else {
		    return Engine.Labels.LookupPossiblyWild(text, m_table);
		}
	    }
	    set {
		this.OnChange();
		m_table[Engine.Labels.Canonicalize(key.ToString())] = value;
	    }
	}
        public virtual ICollection Keys {
	    get {
		return m_table.Keys;
	    }
	}
        public virtual ICollection Values {
	    get {
		return m_table.Values;
	    }
	}
        public virtual void Add(object key, object value)
	{
	    this.OnChange();
	    // Unlike the indexer setter, this throws if the canonical key is already present.
	    m_table.Add(Engine.Labels.Canonicalize(key.ToString()), value);
	}
        public virtual void Clear()
	{
	    m_table.Clear();
	}
        public virtual bool Contains(object key)
	{
	    bool wild = default(bool);
	    string text = Engine.Labels.Canonicalize(key.ToString(), ref wild);
	    if (!wild) {
		return m_table.Contains(text);
	    } else {
		return Engine.Labels.LookupPossiblyWild(text, m_table) != null;
	    }
	}
        public virtual void Remove(object key)
	{
	    this.OnChange();
	    m_table.Remove(Engine.Labels.Canonicalize(key.ToString()));
	}
        public virtual IDictionaryEnumerator GetEnumerator()
	{
	    return m_table.GetEnumerator();
	}
        public virtual IEnumerator _e2()
	{
	    return this.GetEnumerator();
	}
        IEnumerator IEnumerable.GetEnumerator()
	{
	    return this._e2();
	}
        public virtual int Count {
	    get {
		return m_table.Count;
	    }
	}
        public virtual bool IsSynchronized {
	    get {
		return m_table.IsSynchronized;
	    }
	}
        public virtual object SyncRoot {
	    get {
		return m_table.SyncRoot;
	    }
	}
        public virtual void CopyTo(Array array, int index)
	{
	    m_table.CopyTo(array, index);
	}
        public LabeledDictionary Copy()
	{
	    return new Engine.LabeledDictionary(this);
	}
        /// <summary>
        /// An %errors entry wins: this is returned if it has one, else d if d has one; otherwise
        /// the result is a copy of this whose %result is taken from d, which is null when d lacks
        /// it.
        /// </summary>
        public LabeledDictionary MergeResult(LabeledDictionary d)
	{
	    if (this.Contains("%errors")) {
		return this;
	    }
	    if (d.Contains("%errors")) {
		return d;
	    }
	    Engine.LabeledDictionary array = new Engine.LabeledDictionary(this);
	    array["%result"] = d["%result"];
	    return array;
	}
    }
}
