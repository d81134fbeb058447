using System;
using System.Collections.Generic;

namespace AStar {
	/// <summary>
	/// A cell the search has reached: the steps from the start (Cost), the guess to the goal, and where it came from.
	/// </summary>
	public class AStarNode {
		public AStarNode(int x, int y) {
			X = x;
			Y = y;
		}

		public int             X         { get; private set; }
		public int             Y         { get; private set; }
		public int             Cost      { get; private set; }
		public int             Heuristic { get; private set; }
		public AStarNodeStatus Status    { get; private set; }
		public AStarNode       Parent    { get; private set; }

		public int Score {
			get { return Cost + Heuristic; }
		}

		public void CalcHeuristic(bool allowDiag, int xGoal, int yGoal) {
			int dx = Math.Abs(xGoal - X);
			int dy = Math.Abs(yGoal - Y);
			Heuristic = allowDiag ? Math.Max(dx, dy) : dx + dy;
		}

		public void Open(AStarNode parent, int cost) {
			Status = AStarNodeStatus.Open;
			Parent = parent;
			Cost = cost;
		}

		/// <summary>The cells from this node back to the start.</summary>
		public List<Point2> GetPath() {
			List<Point2> list = new List<Point2>();
			for (AStarNode node = this; node != null; node = node.Parent) {
				list.Add(new Point2(node.X, node.Y));
			}
			return list;
		}
	}
}
