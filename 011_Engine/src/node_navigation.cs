namespace Engine {
	using System;
	using System.Diagnostics.Contracts;
	internal delegate void UnaryNodeDataFunc(NodeData n);
	interface NodeTracker {
		void OnOutOfDate(NodeData n);
		void OnRemove(NodeData n);
	}

	struct PathComponent {
		// Mathcad node of the parent.
		public int parent;
		// Index of this in the parent.
		public int child_no;
	}
}
