using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using alnerex;
using utl_mgd;
using depman;

namespace Engine {
  using LLNode = System.Collections.Generic.LinkedListNode<NodeCollection>;

  internal class NodeCollection {
    public int		m_fnode;
    public List<int>	m_ce_nodes;
    public FScope	m_scope;
    public FScope	m_child_scope;

    public NodeCollection(int fnode) {
      m_fnode = fnode;
      m_ce_nodes = new List<int>();
    }

    public int this[int i] {
      get { return m_ce_nodes[i]; }
    }

    public int Count {
      get { return m_ce_nodes.Count; }
    }

    public void Add(int h) {
      m_ce_nodes.Add(h);
    }
  }

  internal partial class FScope : depman.Scope {
    public FScope(LLNode owner) {
      m_owner = owner;

      // Set id.
      //
      m_id = s_id;
      s_id++;
    }

    public FScope() {
      // Set id.
      //
      m_id = s_id;
      s_id++;

      // No owner.
      //
    }

    public override Scope Parent {
      get { LLNode n = m_owner; return n != null ? n.Value.m_scope : null; }
    }
    public override int Id {
      get { return m_id; }
    }

    /// <summary>
    /// The caller must be sure another member of this scope lies before n; otherwise prev_node
    /// reaches null and the loop throws.
    /// </summary>
    public LLNode FindPreviousInScope(LLNode n) {
      // We are sure that there is a previous node in the scope since this
      // procedure is only called when necessary to find a new duty node.
      //
      LLNode prev_node = n.Previous;
      // Nodes of nested scopes sit between members of this scope in the flat list, so they are
      // skipped.
      while (prev_node.Value.m_scope != this) {
	prev_node = prev_node.Previous;
      }
      return prev_node;
    }

    public LLNode FindNextInScope(LLNode n) {
      // LIKE ABOVE.
      //
      LLNode next_node = n.Next;
      // Same precondition as above, walking forward.
      while (next_node.Value.m_scope != this) {
	next_node = next_node.Next;
      }
      return next_node;
    }

    public LLNode Last() {
      return m_last;
    }

    /// <summary>
    /// The scope's first member; with b, the first node of that member's subtree, since a
    /// member's children sit before it in the flat list.
    /// </summary>
    public LLNode First(bool b) {
      LLNode n = m_first;
      while (b && n.Value.m_child_scope != null) {
	n = n.Value.m_child_scope.m_first;
      }
      return n;
    }

    public LLNode Owner() {
      return m_owner;
    }

    public void OnFirst(LLNode n) {
      m_first = n;
      m_last = n;
      n.Value.m_scope = this;
    }

    public void OnNew(LLNode n) {
      m_last = n;
      n.Value.m_scope = this;
    }

    /// <summary>
    /// Called when n2 goes before n1 (or before n1's first child); a member n2 of this scope is
    /// still at its old spot. If n2 was this scope's last or first member it is leaving that spot,
    /// so the pointer moves to the previous or next member.
    /// </summary>
    public void OnBefore(LLNode n1, LLNode n2) {
      n2.Value.m_scope = this;
      // We have inserted immediately before n1.
      //
      if (m_last == n2) {
	m_last = FindPreviousInScope(n2);
      }
      if (m_first == n2) {
	m_first = FindNextInScope(n2);
      }
      if (m_first == n1) {
	m_first = n2;
      }
    }

    /// <summary>
    /// Mirror of OnBefore: a node moved from the front or the back of the scope hands the first
    /// pointer to the next member, or the last pointer to the previous one.
    /// </summary>
    public void OnAfter(LLNode n1, LLNode n2) {
      n2.Value.m_scope = this;
      // We have inserted immediately after n1.
      //
      if (m_first == n2) {
	m_first = FindNextInScope(n2);
      }
      if (m_last == n2) {
	m_last = FindPreviousInScope(n2);
      }
      if (m_last == n1) {
	m_last = n2;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool OnRemove(LLNode n) {
      // Returns true only when n was the sole member; the scope is then empty and the owner loses
      // its child scope. First and last are left pointing at n.
      if (m_first == n) {
	if (m_last == n) {
	  if (m_owner != null) {
	    m_owner.Value.m_child_scope = null;
	  }
	  return true;
	}
	else {
	  m_first = FindNextInScope(n);
	}
      }
      else {
	if (m_last == n) {
	  m_last = FindPreviousInScope(n);
	}
      }

      return false;
    }


    private int m_id;

    // First and last elements in scope.
    //
    private LLNode	m_first;
    private LLNode	m_last;

    // Back pointer to owner of child scope.
    //
    LLNode m_owner;

    // Global count for ids.
    //
    private static int s_id = 0;
  }

  public class NodeMap {
    public NodeMap(Depman d, int top_ce, Scope top_scope) {
      m_depman = d;
      m_top_ce_node = top_ce;
      m_top_scope = top_scope as FScope;

      m_ce_to_front = new Dictionary<int, int>();
      m_front_to_nc = new Dictionary<int, LLNode>();
      m_ce_nodes = new LinkedList<NodeCollection>();
    }

    /// <summary>
    /// Returns a boxed front node id, or null when the CE node is not mapped.
    /// </summary>
    public ValueType GetFrontNode(int cenode) {
      int fnode = 0;
      return m_ce_to_front.TryGetValue(cenode, out fnode) ? (ValueType)fnode : null;
    }

    public int NewCENode(int fnode, int priority, ICollection static_deps,
			 depman.Action action) {
      LLNode mn = m_front_to_nc[fnode];
      int ce_node;
      // Calculate parent.
      //
      int p = m_top_ce_node;
      // The new CE node goes after the last CE node found at or before this front node in list
      // order, or after the top node when none exists, so depman order follows document order.
      for (LLNode n = mn; n != null; n = n.Previous) {
	NodeCollection v = n.Value;
	if (v.Count > 0) {
	  p = v[v.Count - 1];
	  break;
	}
      }
      // Insert CE node as child of parent.
      //
      ce_node = m_depman.AddAfter(p, mn.Value.m_scope, action, static_deps, priority, fnode);
      mn.Value.Add(ce_node);

      // Set env scope for ce node.
      //
      if (mn.Value.m_child_scope != null) {
	m_depman.SetEnvScope(ce_node, mn.Value.m_child_scope);
      }

      // Map ce node to parent.
      //
      m_ce_to_front[ce_node] = fnode;

      return ce_node;
    }

    public void UpdateCENode(int ce_node, int priority, ICollection static_deps,
			     depman.Action action) {
      m_depman.Update(ce_node, action, static_deps, priority);
    }

    public void DeleteCENode(int fnode, int cenode) {
      LLNode m = m_front_to_nc[fnode];
      // The indexer throws on an unknown fnode, so this null check only covers a stored null.
      if (m != null) {
	m.Value.m_ce_nodes.Remove(cenode);
	m_depman.Remove(cenode);
	m_ce_to_front.Remove(cenode);
      }
    }

    public IEnumerable GetCENodes(int fnode) {
      return (IEnumerable)m_front_to_nc[fnode].Value.m_ce_nodes;
    }

    public void LockCENodes(int fnode) {
      List<int> ce_ns = m_front_to_nc[fnode].Value.m_ce_nodes;
      foreach (int ce_n in ce_ns) {
	m_depman.Lock(ce_n);
      }
    }

    public void InsertFrontNode(int fnode, int newFnode, IMode mode) {
      // New LinkedListNode.
      //
      LLNode n = null;
      LLNode c = new LLNode( new NodeCollection(newFnode) );
      m_front_to_nc[newFnode] = c;

      n = null;
      // Children sit in the flat list before their owner, so a child is linked just before n and
      // becomes the scope's last member.
      if (m_front_to_nc.TryGetValue(fnode, out n)) {
	// Check that the mode is NOT illegal.
	//
	if (mode == IMode.CHILD) {
	  if (n.Value.m_child_scope == null) {
	    n.Value.m_child_scope = new FScope(n);
	    n.Value.m_child_scope.OnFirst(c);
	    // A newly created child scope must also become the env scope of n's existing CE nodes.
	    ce_sync_child(n);
	  }
	  else {
	    n.Value.m_child_scope.OnNew(c);
	  }
	  m_ce_nodes.AddBefore(n, c);
	}
	else if (mode == IMode.BEFORE) {
	  // BEFORE goes ahead of n's whole subtree, which starts at its first descendant.
	  m_ce_nodes.AddBefore(First(n, true), c);
	  n.Value.m_scope.OnBefore(n, c);
	}
	else {
	  m_ce_nodes.AddAfter(n, c);
	  n.Value.m_scope.OnAfter(n, c);
	}
      }
      else {
	// Check that the mode is legal.
	//
	if (mode == IMode.CHILD) {
	  throw new Exception("illegal child");
	}

	c.Value.m_scope = m_top_scope;

	if (mode == IMode.AFTER) {
	  m_ce_nodes.AddLast(c);
	}
	else {
	  m_ce_nodes.AddFirst(c);
	}
      }
    }

    public void MoveFrontNode(int fnode1, int fnode2, IMode mode) {
      LLNode n1 = m_front_to_nc[fnode1];
      LLNode n2 = m_front_to_nc[fnode2];
    
      // Moving into the child scope it already belongs to changes nothing.
      if (mode == IMode.CHILD && n2.Value.m_scope == n1.Value.m_child_scope) {
	return;
      }

      FScope	fs2;
      fs2 = n2.Value.m_scope;

      if (n1.Value.m_scope == fs2) {
	// Already in position: AFTER means n2's subtree directly follows n1; BEFORE means n1's subtree
	// directly follows n2.
	if (mode == IMode.AFTER && n1.Next == First(n2, true)) {
	  return;
	}
	if (mode == IMode.BEFORE && First(n1, true).Previous == n2) {
	  return;
	}
      }

      if (mode == IMode.CHILD) {
	// First, we need to REMOVE n2 from its scope.
	//
	scope_detach(n2);

	// Now go apply insertion.
	//
	if (n1.Value.m_child_scope == null) {
	  n1.Value.m_child_scope = new FScope(n1);
	  n1.Value.m_child_scope.OnFirst(n2);
	  ce_sync_child(n1);
	}
	else {
	  n1.Value.m_child_scope.OnNew(n2);
	}

	ll_move_before(n1, n2);
      }
      else {
	if (mode == IMode.BEFORE) {
	  if (n2.Value.m_scope != n1.Value.m_scope) {
	    scope_detach(n2);
	  }
	  n1.Value.m_scope.OnBefore(n1, n2);
	  ll_move_before(First(n1, true), n2);
	}
	else {
	  if (n2.Value.m_scope != n1.Value.m_scope) {
	    scope_detach(n2);
	  }
	  n1.Value.m_scope.OnAfter(n1, n2);
	  ll_move_after(n1, n2);
	}
      }

      // Once the flat list is rearranged, the CE nodes of n2 and its subtree are moved in depman
      // to match.
      ce_sync(n2);  // ce aware
    }

    public ValueType GetLastCENode(int fnode, ResolveMode m) {
      LLNode n = m_front_to_nc[fnode];
      if (n != null) {
	if (m == ResolveMode.BEFORE) {
	  // BEFORE skips fnode's own CE nodes and starts from the node before it.
	  n = n.Previous;
	}
	while (n != null) {
	  NodeCollection v = n.Value;
	  if (v.Count > 0) {
	    return (ValueType)v[v.Count - 1];
	  }
	  n = n.Previous;
	}
      }
      return null;
    }

    public int GetChildren(int fnode, Object @out) {
      LLNode n = m_front_to_nc[fnode];
      IList ls = @out as IList;
      return get_children(n, ls, -1);
    }

    public int GetChild(int fnode, int index) {
      LLNode n = m_front_to_nc[fnode];
      return get_children(n, null, index);
    }
  

    public int GetParent(int fnode) {
      LLNode p = m_front_to_nc[fnode].Value.m_scope.Owner();
      return p != null ? p.Value.m_fnode : -1;
    }

    public int GetPrevious(int fnode) {
      LLNode n = m_front_to_nc[fnode];
      LLNode fst = n.Value.m_scope.First(false);
      if (n == fst) {
	return -1;
      }
      LLNode nn1 = n.Previous;
      // Steps back over nested nodes but stops at the scope's first member.
      while (nn1 != null && nn1.Value.m_scope != n.Value.m_scope && nn1 != fst) {
	nn1 = nn1.Previous;
      }
      return nn1 != null ? nn1.Value.m_fnode : -1;
    }

    public int GetNext(int fnode) {
      LLNode n = m_front_to_nc[fnode];
      LLNode last = n.Value.m_scope.Last();
      if (n == last) {
	return -1;
      }
      LLNode nn1 = n.Next;
      while (nn1 != null && nn1.Value.m_scope != n.Value.m_scope && nn1 != last) {
	nn1 = nn1.Next;
      }
      return nn1 != null ? nn1.Value.m_fnode : -1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Exists(int fnode) {
      return m_front_to_nc.ContainsKey(fnode);
    }

    public int GetTopNodes(Object @out) {
      if (m_ce_nodes.Count > 0) {
	LLNode n = m_ce_nodes.First;
	IList l = @out as IList;
	if (n != null) {
	  do {
	    // Only top-scope nodes are listed, but the count returned covers every front node.
	    if (n.Value.m_scope == m_top_scope) {
	      l.Add((ValueType)n.Value.m_fnode);
	    }
	    n = n.Next;
	  } while (n != null);
	}
      }
      return m_ce_nodes.Count;

    }

    public void mapNodes_(Function f) {
      if (m_ce_nodes.Count > 0) {
	LLNode n = m_ce_nodes.First;
	if (n != null) {
	  do {
	    f.Invoke2(n.Value.m_fnode, n.Value.m_scope.Id);
	    n = n.Next;
	  } while (n != null);
	}
      }
    }

    public static Scope NewScope() {
      return new FScope();
    }

    public static IList NewChildCollection() {
      return new ArrayList();
    }

    internal List<PathComponent> NodePath(int fnode) {
      List<PathComponent> path = new List<PathComponent>();
      if (fnode == 0) {
	return path;
      }
      LLNode n = m_front_to_nc[fnode];
      while (true) {
	PathComponent pc = new PathComponent();
	FScope scope = n.Value.m_scope;
	LLNode fst = n.Value.m_scope.First(false);

	// Count the members of the scope from its first node up to n.
	//
	int count = 0;
	// Counting back to the scope's first member gives a zero-based child index, e.g. the third
	// member gets child_no 2.
	for (LLNode p = n; p != null; p = p.Previous) {
	  if (p.Value.m_scope == scope) {
	    count++;
	  }
	  if (p == fst) {
	    break;
	  }
	}
	pc.child_no = count - 1;

	LLNode owner = n.Value.m_scope.Owner();
	pc.parent = owner != null ? owner.Value.m_fnode : -1;
	path.Add(pc);
	if (owner == null) {
	  break;
	}
	n = owner;
      }
      // Built from the node up to the top, then reversed so the path runs from the top down.
      path.Reverse();
      return path;
    }

    /****************************
     *  PRIVATE IMPLEMENTATION  *
     ****************************/

    private depman.Depman	m_depman;

    // CE id of top level scope node.
    //
    private int			m_top_ce_node;
    FScope			m_top_scope;

    private Dictionary<int, int>	m_ce_to_front;
    private Dictionary<int, LLNode>	m_front_to_nc;

    private LinkedList<NodeCollection>	m_ce_nodes;

    private int last_ce_node(LinkedListNode<NodeCollection> a) {
      if (a != null) {
	do {
	  NodeCollection v = a.Value;
	  if (v.Count > 0) {
	    return v[v.Count - 1];
	  }
	  a = a.Previous;
	} while (a != null);
      }
      return m_top_ce_node;
    }

    private void _DeleteCENode(int h) {
      m_depman.Remove(h);
      m_ce_to_front.Remove(h);
    }

    // Moves the nodes from the first node of [n2]'s child scope up to [n2]
    // so that they end up immediately before [n1].
    //
    private void ll_move_before(LinkedListNode<NodeCollection> n1,
				LinkedListNode<NodeCollection> n2) {
      LinkedListNode<NodeCollection> next;
      LinkedListNode<NodeCollection> prev;
      LinkedListNode<NodeCollection> first;
      if (n2.Value.m_child_scope != null) {
	first = n2.Value.m_child_scope.First(true);
      }
      else {
	first = n2;
      }
      // Moves n2 first, then walks back one node at a time placing each before the one just moved,
      // so the subtree keeps its order.
      next = n2;
      prev = n2.Previous;

      // Discount n2.
      //
      m_ce_nodes.Remove(n2);
      m_ce_nodes.AddBefore(n1, n2);

      if (n2 != first) {
	do {
	  n1 = next;
	  next = prev;
	  prev = prev.Previous;
	    
	  m_ce_nodes.Remove(next);
	  m_ce_nodes.AddBefore(n1, next);
	  
	} while (next != first);
      }
    }

    // Same, but the nodes end up immediately after [n1].
    //
    private void ll_move_after(LinkedListNode<NodeCollection> n1,
			       LinkedListNode<NodeCollection> n2) {
      LinkedListNode<NodeCollection> first;
      if (n2.Value.m_child_scope != null) {
	first = n2.Value.m_child_scope.First(true);
      }
      else {
	first = n2;
      }
      // Takes the next node before moving, since moving first changes its neighbours.
      LinkedListNode<NodeCollection> prev = first.Next;
      m_ce_nodes.Remove(first);
      m_ce_nodes.AddAfter(n1, first);

      if (first != n2) {
	do {
	  n1 = first;
	  first = prev;
	  prev = prev.Next;
	    
	  m_ce_nodes.Remove(first);
	  m_ce_nodes.AddAfter(n1, first);
	  
	} while (first != n2);
      }
    }

    // Detach n from its scope.
    //
    private void scope_detach(LinkedListNode<NodeCollection> n) {

      // If there is nothing left, remove the child from child node map..
      //
      if (n.Value.m_scope.OnRemove(n)) {
	LinkedListNode<NodeCollection> owner = n.Value.m_scope.Owner();
	if (owner != null) {
	  // After the child scope goes, the owner's CE nodes fall back to a null env scope.
	  ce_sync_child(owner);
	}
	n.Value.m_scope = null;
      }
    }

    // Copies front.ce_nodes to depman.
    //
    private void ce_sync(LinkedListNode<NodeCollection> n) {
      LinkedListNode<NodeCollection> first;
      if (n.Value.m_child_scope != null) {
	first = n.Value.m_child_scope.First(true);
      }
      else {
	first = n;
      }
      // CE nodes are chained after the last CE node found before the subtree, in list order from
      // the first descendant to n.
      int prev = last_ce_node(first.Previous);
      do {
	foreach (int ce in first.Value.m_ce_nodes) {
	  m_depman.MoveAfter(prev, ce, first.Value.m_scope);
	  prev = ce;
	}
	if (first == n) {
	  break;
	}
	first = first.Next;
      } while (true);
    }

    // Copies child.ce_nodes to depman env scope.
    //
    private void ce_sync_child(LinkedListNode<NodeCollection> n) {
      foreach (int ce in n.Value.m_ce_nodes) {
	m_depman.SetEnvScope(ce, n.Value.m_child_scope);
      }
    }

    // n is owner of scope being searched.

    private int get_children(LinkedListNode<NodeCollection> n, IList @out, int seek) {
      if (n.Value.m_child_scope == null) {
	return 0;
      }

      FScope scope = n.Value.m_child_scope;
      LinkedListNode<NodeCollection> fst = scope.First(false);

      int ch = 0;
      // Members of the child scope all come before the owner, so the walk stops at n; nested
      // members are skipped.
      while (fst != n) {
	NodeCollection v = fst.Value;
	if (v.m_scope == scope) {
	  // With seek >= 0 it returns the fnode at that index; if none, it returns the child count.
	  if (ch == seek) {
	    return v.m_fnode;
	  }
	  else { 
	    ch++;
	    if (@out != null) {
	      @out.Add(v.m_fnode);
	    }
	  }
	}
	fst = fst.Next;
      }
      return ch;
    }

    public void RemoveFrontNode(int fnode, [MarshalAs(UnmanagedType.U1)] bool bChildrenOnly) {
      RemoveFrontNode(m_front_to_nc[fnode], bChildrenOnly);
    }

    private void RemoveFrontNode(LinkedListNode<NodeCollection> n,
				 [MarshalAs(UnmanagedType.U1)] bool bChildrenOnly) {
      // Remove all front and CE nodes in [n.first, n.last].
      //
      LinkedListNode<NodeCollection> first;
      LinkedListNode<NodeCollection> next;

      // n and its descendants form a run from the first descendant up to n, removed in that order.
      if (n.Value.m_child_scope != null) {
	next = n.Value.m_child_scope.First(true);
      }
      else {
	next = n;
      }
    
      first = next;

      do {
	// Takes the next node before the current one is unlinked.
	next = next.Next;

	if (first == n) {
	  // With bChildrenOnly, n stays in the list, in its scope, and keeps its CE nodes; only its
	  // descendants are removed, and with them its child scope.
	  if (bChildrenOnly) {
	    if (n.Value.m_child_scope != null) { n.Value.m_child_scope = null; ce_sync_child(n); }
	    break;
	  }
	  scope_detach(first);
	}

	// Delete ce nodes for first.
	//
	DeleteCENodes(first);

	// Assume we are responsible for freeing front nodes...
	// Remove node from front node map.
	//
	m_front_to_nc.Remove(first.Value.m_fnode);
	m_ce_nodes.Remove(first);

	if (first == n) {
	  break;
	}
	first = next;
      } while (true);
    }

    public void DeleteCENodes(int fnode) {
      LLNode n = m_front_to_nc[fnode];
      DeleteCENodes(n);
    }

    private void DeleteCENodes(LinkedListNode<NodeCollection> n) {
      NodeCollection v = n.Value;
      foreach (int i in v.m_ce_nodes) {
	m_depman.Remove(i);
	m_ce_to_front.Remove(i);
      }
      v.m_ce_nodes.Clear();
    }

    /// <summary>
    /// Returns the first node of a's subtree, or a itself when it has no child scope.
    /// </summary>
    private static LLNode First(LLNode a, [MarshalAs(UnmanagedType.U1)] bool b) {
      return a.Value.m_child_scope != null ? a.Value.m_child_scope.First(b) : a;
    }
  }

  internal class Empty {
    public static List<string> List() { return s_empty_list; }
    public static HashSet<string> Set() { return s_empty_set; }

    static List<string>  s_empty_list = new List<string>();
    static HashSet<string> s_empty_set = new HashSet<string>();
  }
}
