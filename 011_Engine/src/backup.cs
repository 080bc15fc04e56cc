namespace Engine {
	using System;
	using System.Collections.Generic;
	using utl_mgd;
	// Class to track the state of each logical node in the tree. Holds meta
	// information about that node including the function definitions specified
	// in it. Also holds the state of any errors in definition. This is
	// subclassed by NormalDefinition.
	public class NodeData {
		/// <summary>
		/// The three callbacks are fixed for the node's lifetime; Update only ever calls remove
		/// first, then exactly one of error or add.
		/// </summary>
		public NodeData(int fnode, Function add, Function error,
				Function remove) {
			m_fnode = fnode;
			m_add = add;
			m_error = error;
			m_remove = remove;
		}
		// Set the zone of this node.
		public void SetZone(object zone) {
			if(zone != m_zone) {
				m_zone = zone;
				// Marking dirty only on a real change means repeated SetZone calls with the same
				// zone cause no remove/add churn in Update.
				m_uptodate = false;
			}
		}
		// Set the error message of this node.
		public void SetError(string msg) {
			// The comparison is the string == operator, so an equal message in a different
			// instance is no change. Null means "no error".
			if(msg != m_error_msg) {
				m_error_msg = msg;
				m_uptodate = false;
			}
		}
		// Update the callback for the relevant state.
		public virtual void Update() {
			// Does nothing while up to date, so calling Update on every node in a batch is cheap
			// for unchanged ones.
			if(!m_uptodate) {
				// First, remove the member fucnction.
				m_remove.Invoke0();
				// Removing first means a node that switches from success to error, or between
				// zones, never stays in the old zone.
				string err = m_error_msg;
				if(err != null) {
					// There is an error. Call the error callback.
					m_error.Invoke2(m_zone, err);
				} else {
					// There is no error. Insert the function into the proper zone.
					m_add.Invoke1(m_zone);
				}
				// The state is now updated.
				m_uptodate = true;
			}
		}
		// Return the Mathcad handle to the node this data pertains to.
		public int Handle() => m_fnode;
		public virtual bool IsGlobal() => false;
		public virtual List<string> GetDefinitions() => Empty.List();
		private int m_fnode;
		private Function m_add;
		private Function m_error;
		private Function m_remove;
		private object m_zone;
		private string m_error_msg;
		private bool m_uptodate;
	}

	// State for a normal definition.
	public class NormalDefinition : NodeData {
		public NormalDefinition(int fnode, object[] defined,
				Function add, Function error, Function remove)
				: base(fnode, add, error, remove) {
			// Convert all of the definitions to strings and save them.
			if(defined != null) {
				// A null array leaves m_defined null; GetDefinitions then hands back the shared
				// empty list instead.
				m_defined = new List<string>(defined.Length);
				for(int i = 0; i < defined.Length; ++i) {
					object o = defined[i];
					// Each element must be non-null, or ToString throws here.
					m_defined.Add(o.ToString());
				}
			}
		}
		// Return the strings of defined function names.
		public override List<string> GetDefinitions() {
			List<string> ds = m_defined;
			return ds != null? ds : Empty.List();
		}
		private List<string> m_defined;
	}

	// State for a global definition.
	public class GlobalDefinition : NormalDefinition {
		public GlobalDefinition(int fnode, object[] defined,
				Function add, Function error, Function remove)
				: base(fnode, defined, add, error, remove) {
		}
		/// <summary>
		/// This flag alone decides which map StartTracking and StopTracking file the node's names
		/// in.
		/// </summary>
		public override bool IsGlobal() => true;
	}

	// Track all of the definitions in a RL tree and keep them up to date in
	// a pair of zones. The global zone is the environment of all of the global
	// definitions in the tree. The normal zone contains all of the normal
	// definitions in the tree.
	public class GlobalMap : NodeTracker {
		public GlobalMap(object global_zone, object normal_zone) {
			m_handles = new Dictionary<int, NodeData>();
			m_global_zone = global_zone;
			m_normal_zone = normal_zone;
			m_global_map = new Dictionary<string, HashSet<NodeData>>();
			m_normal_map = new Dictionary<string, HashSet<NodeData>>();
			m_outofdate_nodes = new HashSet<NodeData>();
			m_outofdate_vars = new HashSet<string>();
		}

		// Something has changed in a node. Update the environments.
		public void OnUpdate(int fnode, NodeData _new) {
			NodeData old;
			// The old data is untracked before the new is added, so names it no longer defines are
			// still queued for rechecking.
			if(m_handles.TryGetValue(fnode, out old)) {
				// The old data should no longer be tracked.
				StopTracking(old);
			}
			StartTracking (_new);
			// Set the zone, one way or another.
			SetZoneRecursive(fnode);
			// Perform the updates.
			Update();
		}

		// A node has been removed. In this instance, all of the data about this
		// node has already been discarded, so there's no need for us to do it.
		public void AfterRemove(int fnode) {
			// The node's data was already dropped through OnRemove, so only the queued variables
			// and nodes remain to be processed.
			Update();
		}

		// Before a move. Nothing to do.
		public void BeforeMove(int fnode) {
		}

		// After a node is moved to a different location in the tree.
		public void AfterMove(int fnode) {
			// Moving can change the top-level ancestor, and so the zone, of the node and
			// everything below it.
			SetZoneRecursive(fnode);
			Update();
		}

		// Callback functions from NodeTracker.

		public virtual void OnOutOfDate(NodeData n) {
			m_outofdate_nodes.Add(n);
		}

		public virtual void OnRemove(NodeData n) {
			StopTracking(n);
		}

		// Add a definition to the given directionary.
		private void AddDefinition(string var, NodeData position,
				Dictionary<string, HashSet<NodeData>> map) {
			HashSet<NodeData> ps = null;
			if(!map.TryGetValue(var, out ps)) {
				// No entry. Create one.
				ps = new HashSet<NodeData>();
				map[var] = ps;
			}
			ps.Add(position);
		}

		// Remove a definition from the given directionary.
		private void RemoveDefinition(string var, NodeData position,
				Dictionary<string, HashSet<NodeData>> map) {
			HashSet<NodeData> ps = null;
			if(map.TryGetValue(var, out ps)) {
				ps.Remove(position);
				if(ps.Count == 0) {
					// The map is now empty.
					map.Remove(var);
				}
			}
		}

		// Returns a set of definitions for the given variable. Or returns the
		// empty set if the variable is not present.
		private HashSet<NodeData> Lookup(string var,
				Dictionary<string, HashSet<NodeData>> map) {
			HashSet<NodeData> nl = null;
			if(map.TryGetValue(var, out nl))
				return nl;
			return s_empty_set;
		}

		// Returns the list defining "var" globaly, or the empty set.
		private HashSet<NodeData> GetGlobals(string var) {
			HashSet<NodeData> ps = null;
			return m_global_map.TryGetValue(var, out ps) ? ps : s_empty_set;
		}

		// Returns the list defining "var" normally, or the empty set.
		private HashSet<NodeData> GetNormals(string var) {
			HashSet<NodeData> ps = null;
			// All normals are returned, nested ones included, so CheckGlobals can clear their
			// error.
			return m_normal_map.TryGetValue(var, out ps) ? ps : s_empty_set;
		}

		// Check all out of date variables for global definitons. Produce a
		// corresponding error or success for their definition.
		private void CheckGlobals() {
			foreach(var var in m_outofdate_vars) {
				string err = null;
				string err_normals = null;
				// Locate the global definitions.
				var globals = FilterTopLevel(GetGlobals(var));
				if(globals.Count > 1)
					err = s_too_many_globals;
				else if(globals.Count == 1)
					err_normals = s_normals_and_globals;

				// Check the global placement. A global that is not at the top
				// level is not in a legal location.
				foreach(var gd in GetGlobals(var)) {
					// A nested global always gets the placement error, whatever the count; a
					// top-level one gets err, which is null when it is the only one.
					gd.SetError(IsTopLevel(gd.Handle())? err : s_global_not_top_level);
					m_outofdate_nodes.Add(gd);
				}

				// Check the normal definition placement.
				foreach(var nd in GetNormals(var)) {
					// With exactly one top-level global, every top-level normal of the same name
					// gets the conflict error; otherwise its error is cleared.
					nd.SetError(IsTopLevel(nd.Handle())? err_normals : null);
					m_outofdate_nodes.Add(nd);
				}
			}

			// There are no more out of date variables.
			m_outofdate_vars.Clear();
		}

		// Check a variable for global definitons. Produce a corresponding error
		// or success for their definition.
		private void CheckGlobals(string var) {
			string err = null;
			string err_normals = null;
			// Locate the global definitions.
			var globals = FilterTopLevel(GetGlobals(var));
			if(globals.Count > 1)
				err = s_too_many_globals;
			else if(globals.Count == 1)
				err_normals = s_normals_and_globals;

			// Check the global placement. A global that is not at the top
			// level is not in a legal location.
			foreach(var gd in GetGlobals(var)) {
				gd.SetError(IsTopLevel(gd.Handle())? err : s_global_not_top_level);
				m_outofdate_nodes.Add(gd);
			}

			// Check the normal definition placement.
			foreach(var nd in GetNormals(var)) {
				nd.SetError(IsTopLevel(nd.Handle())? err_normals : null);
				m_outofdate_nodes.Add(nd);
			}
		}

		// Return a NodeData from its Mathcad handle. Returns null if
		// the node is not being tracked.
		private NodeData FromHandle(int h) {
			NodeData result = null;
			if(m_handles.TryGetValue(h, out result))
				return result;
			return null;
		}

		// Begin tracking the given node.
		private void StartTracking(NodeData n) {
			// Replaces any entry for the same handle, keeping one NodeData per Mathcad node.
			m_handles[n.Handle()] = n;
			Dictionary<string, HashSet<NodeData>> map;
			if(n.IsGlobal())
				map = m_global_map;
			else
				map = m_normal_map;
			HashSet<NodeData> ls = null;
			// Add the definitions that this node contains and mark them
			// as being out of date.
			foreach(var var in n.GetDefinitions()) {
				if(!map.TryGetValue(var, out ls)) {
					ls = new HashSet<NodeData>();
					map[var] = ls;
				}
				ls.Add(n);
				m_outofdate_vars.Add(var);
			}
			// Queued even with no definitions, so its callbacks still run on the next Update.
			m_outofdate_nodes.Add(n);
		}

		// Stop tracking the given node.
		private void StopTracking(NodeData n) {
			Dictionary<string, HashSet<NodeData>> map;
			if(n.IsGlobal())
				map = m_global_map;
			else
				map = m_normal_map;
			HashSet<NodeData> ls = null;
			foreach(var var in n.GetDefinitions()) {
				if(map.TryGetValue(var, out ls)) {
					ls.Remove(n);
					if(ls.Count == 0)
						map.Remove(var);
				}
				// We need to do this so that it is marked as out of date so
				// that it's state can be revisited. It's likely that if the
				// variable died, we should remove the functions.
				m_outofdate_vars.Add(var);
			}
			// Must stay after the loop above, since m_outofdate_nodes is emptied only by Update
			// and a removed node must not get its callbacks run.
			m_outofdate_nodes.Remove(n);
			m_handles.Remove(n.Handle());
		}

		private int GetParent(int h) => NodeNavigation.GetParent(m_normal_zone, h);

		// If no ancestors exist, the given node is the top level, and is
		// returned as is.
		private int GetTopAncestor(int h) {
			// -1 from GetParent marks the root; the loop climbs until the next step would reach
			// it.
			int parent = NodeNavigation.GetParent(m_normal_zone, h), p;
			if(parent != -1) {
				do {
					p = parent;
					parent = NodeNavigation.GetParent(m_normal_zone, parent);
				} while(parent != -1);
				// Parent is now the top level ancestor.
				return p;
			} else {
				return h;
			}
		}

		// Indicate if the given node is a top-level node in the tree.
		private bool IsTopLevel(int h) => GetTopAncestor(h) == h? true : false;

		// Filter the input set so that only the top level nodes are included in the
		// output.
		private HashSet<NodeData> FilterTopLevel(HashSet<NodeData> n) {
			var result = new HashSet<NodeData>();
			foreach(var nd in n) {
				if(IsTopLevel(nd.Handle()))
					result.Add(nd);
			}
			return result;
		}

		// Call the given function on every node descended from the given node,
		// including the node itself. This function ignores Mathcad nodes that
		// do not contain any definitions. That is, only nodes that are being
		// tracked are of interest. This
		// function only works on the part of the tree inside the normal zone.
		private void OperateRecursively(UnaryNodeDataFunc f, int h) {
			// Explicit stacks avoid recursion depth limits on deep trees.
			var stack = new Stack<int>();
			var ds = new Stack<NodeData>();
			stack.Push(h);
			if(stack.Count > 0) {
				do {
					int hh = stack.Pop();
					NodeData n = m_handles.TryGetValue(hh, out NodeData l)? l : null;
					if(n != null)
						ds.Push(n);
					foreach(var child in NodeNavigation.GetChildren(m_normal_zone, hh))
						stack.Push(child);
				} while(stack.Count > 0);
			}
			// Nodes are applied in the reverse of discovery order, so descendants are handled
			// before the node h itself.
			if(ds.Count > 0) {
				do {
					NodeData n = ds.Pop();
					f(n);
				} while(ds.Count > 0);
			}
		}

		// Set the zone to the correct one depending on whether this handle
		// corresponds to the top-level global node or not.
		private void SetZoneRecursive(int fnode) {
			int top = GetTopAncestor(fnode);
			NodeData tn = m_handles.TryGetValue(top, out NodeData ll)? ll : null;
			// The zone follows the top ancestor: a node nested under a global definition goes to
			// the global zone, everything else to the normal zone.
			var zone = (tn != null) && tn.IsGlobal()? m_global_zone : m_normal_zone;
			SetZone sz = new SetZone(zone, this);
			OperateRecursively(sz.Operate, fnode);
		}

		// Called to update the zones to be consistent with the current
		// definitions after a node has been changed.
		private void Update() {
			// Must run first: it sets errors and adds nodes to m_outofdate_nodes, which the loop
			// below then consumes.
			CheckGlobals();
			// Process all out of date nodes. This schedules operations to be
			// put off until later, so it's safe to modify the member functions
			// in the zones.
			foreach(var node in m_outofdate_nodes) {
				node.Update();
			}
			m_outofdate_nodes.Clear();
		}
		// Map of Mathcad nodes to NodeData objects.
		private Dictionary<int, NodeData> m_handles;
		private object m_global_zone;
		private object m_normal_zone;
		private Dictionary<string, HashSet<NodeData>> m_global_map;
		private Dictionary<string, HashSet<NodeData>> m_normal_map;
		private HashSet<NodeData> m_outofdate_nodes;
		private HashSet<string> m_outofdate_vars;
		/// <summary>
		/// Shared across instances; callers must never add to the set returned by Lookup or
		/// GetGlobals.
		/// </summary>
		private static HashSet<NodeData> s_empty_set = new HashSet<NodeData>();
		private static string s_too_many_globals = "multiple global definitions";
		private static string s_normals_and_globals = "normal and global definitions";
		private static string s_global_not_top_level = "illegal context for global definition";
		private class SetZone {
			private object zone;
			private NodeTracker tracker;

			public SetZone(object z, NodeTracker tr) {
				zone = z;
				tracker = tr;
			}

			public void Operate(NodeData n) {
				n.SetZone(zone);
				// Queues the node so the next Update applies the new zone.
				tracker.OnOutOfDate(n);
			}
		}
	}

	public enum IMode {
		BEFORE = 0,
		AFTER = 1,
		CHILD = 2
	}

	// Interface that clients can use to react to the engine starting up and putting
	// down again.
	public interface IFactoryCallbacks {
		void OnCreate(IEngine e);
		void OnDestroy(IEngine e);
	}
}

public class TreeToRL {
	// A Mathcad node is represened by an integer iNode, which is a handle on that
	// node.

	private static bool Match(System.IO.TextReader input, string str, ref string output) {
		int i;
		output = null;
		for(i = 0; i < str.Length; ++i) {
			int c = input.Peek();
			if(c != str[i])
				break;
			else
				input.Read();
		}
		if(i != str.Length) {
			output = str.Substring(0, i);
			return false;
		} else {
			output = str;
			return true;
		}
	}
}
