/*
 * Converts a move between two nodes of a NodeMap into counted up, next, back and child steps, and
 * passes path, parent and child lookups through to the map.
 */
using System;
using System.Collections.Generic;

namespace Engine {
	internal struct DCount {
		public Direction direction;
		public int count;
		public DCount(Direction d, int c) {direction = d; count = c;}
	}

	internal class NodeNavigation {

		public static List<DCount> NavigateTo (object nodes, int from, int to) {
			NodeMap nm = nodes as NodeMap;
			List<PathComponent> from_path = nm.NodePath(from);
			List<PathComponent> to_path = nm.NodePath(to);
			int i, min;
			List<DCount> directions = new List<DCount>();
			DCount dc;

			min = Math.Min(from_path.Count, to_path.Count);
			i = 0;
			// i ends as the count of leading components whose parents match in both paths.
			if (0 < min) {
				do {
					if (from_path[i].parent != to_path[i].parent) {
						break;
					}
					i = i + 1;
				} while(i < min);
			}

			dc.direction = Direction.up;
			// For example, from a three-component path where only the first two parents match, i
			// is 2 and this adds up 1; a zero count is still added. With child numbers 2 and 4 at
			// index 1, the sideways step below adds next 2.
			dc.count = from_path.Count - i;
			directions.Add(dc);

			int j = i - 1;
			// Reads index i - 1, so the sideways step needs at least one shared component; with
			// none, j is -1 and the step is skipped.
			if (j >= 0) {
			PathComponent fromPathComponent = from_path[j];

			int fromChildNoAtParent = fromPathComponent.child_no;
			PathComponent toPathComponent = to_path[j];

			int toChildNoAtParent = toPathComponent.child_no;

			if (toChildNoAtParent > fromChildNoAtParent) {

				DCount infacedc;

				infacedc.direction = Direction.next;
				infacedc.count = toChildNoAtParent - fromChildNoAtParent;
				directions.Add(infacedc);

			} else if (toChildNoAtParent < fromChildNoAtParent) {

				DCount infacedc;

				infacedc.direction = Direction.back;
				infacedc.count = fromChildNoAtParent - toChildNoAtParent;
				directions.Add(infacedc);
			}
			}

			// Each remaining target component adds child 1 and then next by its child number, even
			// when that number is 0.
			int k = i;
			if (i < to_path.Count) {
				do {
					DCount infacedc;
					DCount downDC;
					PathComponent pathComponentOfToPath = to_path[k];
					downDC.direction = Direction.child;
					downDC.count = 1;
					directions.Add(downDC);

					infacedc.direction = Direction.next;
					infacedc.count = pathComponentOfToPath.child_no;
					directions.Add(infacedc);
					k = k + 1;
				} while (k < to_path.Count);
			}

			return directions;
		}

		public static List<PathComponent> NodePath (object nodes, int h) {
			return (nodes as NodeMap).NodePath (h);
		}

		public static int GetParent (object nodes, int h) {
			return (nodes as NodeMap).GetParent (h);
		}
		public static List<int> GetChildren (object nodes, int h) {
			NodeMap nm = nodes as NodeMap;
			List<int> children = new List<int>();
			nm.GetChildren(h, children);
			return children;
		}
	}
}
