/*
 * Keeps the bookkeeping for an A* search over a Layer2D grid toward one fixed goal cell. GetNode
 * creates each cell's node once, computing its heuristic, and caches it by grid index. OpenAround
 * opens the four or eight neighbours of a node through OpenNode, which refuses blocked, off-grid
 * and already-handled cells. SearchMinScoreNodeFromOpenList picks the next node to expand, and the
 * caller drives the loop and removes expanded nodes with RemoveOpenList.
 */
using System.Collections.Generic;

namespace AStar {
	class AStarNodeManager {
		public const int           DEFAULT_MIN_SCORE = 9999;
		public const int           DEFAULT_MIN_COST  = 9999;

		public AStarNodeManager(Layer2D layer, int xGoal, int yGoal, bool allowDiag=true) {
			_Layer = layer;
			_AllowDiag = allowDiag;

			_OpenList = new List<AStarNode>();
			// Keyed by Layer2D.ToIndex; only in-grid cells reach it, because OpenNode rejects
			// off-grid cells first.
			_Pool = new Dictionary<int, AStarNode>();

			_XGoal = xGoal;
			_YGoal = yGoal;
		}

		private Layer2D                        _Layer        { get; set; }
		private bool                           _AllowDiag    { get; set; }
		private List<AStarNode>                _OpenList     { get; set; }
		private Dictionary<int, AStarNode>     _Pool         { get; set; }
		private int                            _XGoal        { get; set; }
		private int                            _YGoal        { get; set; }

		public AStarNode GetNode(int x, int y) {
			AStarNode node = null;

			int idx = _Layer.ToIndex(x, y);
			if (_Pool.ContainsKey(idx)) {
				node = _Pool[idx];
			} else {
				node = new AStarNode(x, y);
				// The heuristic is computed once, when the node is first made, and the pooled node
				// keeps it.
				node.CalcHeuristic(_AllowDiag, _XGoal, _YGoal);
				_Pool[idx] = node;
			}

			return node;
		}

		public void AddOpenList(AStarNode node) {
			_OpenList.Add(node);
		}

		public void RemoveOpenList(AStarNode node) {
			_OpenList.Remove(node);
		}

		public AStarNode OpenNode(int x, int y, int cost, AStarNode parent) {
			// Off-grid cells read as OUT_OF_RANGE (-1), so any nonzero value, blocked or outside,
			// is refused before a node is created.
			if (_Layer.Get(x, y) != 0) {
				return null;
			}

			AStarNode node = GetNode(x, y);
			// A node whose status is not None is skipped, so an opened cell is never re-parented
			// or given a lower cost.
			if (node.Status != AStarNodeStatus.None) {
				return null;
			}

			node.Open(parent, cost);
			AddOpenList(node);

			return node;
		}

		public void OpenAround(AStarNode parent) {
			// Every step, diagonal or straight, costs 1: a parent with Cost 3 opens neighbours
			// with Cost 4.
			int cost = parent.Cost + 1;

			if (_AllowDiag) {
				for (int dy = -1; dy <= 1; ++dy) {
					for (int dx = -1; dx <= 1; ++dx) {
						if (dx == 0 && dy == 0) {
							continue;
						}

						int x = parent.X + dx;
						int y = parent.Y + dy;
						
						OpenNode(x, y, cost, parent);
					}
				}
			} else {
				int x = parent.X;
				int y = parent.Y;

				OpenNode(x - 1, y, cost, parent);
				OpenNode(x, y - 1, cost, parent);
				OpenNode(x + 1, y, cost, parent);
				OpenNode(x, y + 1, cost, parent);
			}
		}

		public AStarNode SearchMinScoreNodeFromOpenList() {
			int minScore = DEFAULT_MIN_SCORE;
			int minCost = DEFAULT_MIN_COST;
			AStarNode minNode = null;
			foreach (AStarNode node in _OpenList) {
				int score = node.Score;
				// Lowest score wins and ties go to the lower cost; an empty list gives null, and
				// scores above 9999 are never picked.
				if (score > minScore || (score == minScore && node.Cost >= minCost)) {
					continue;
				}

				minScore = score;
				minCost = node.Cost;
				minNode = node;
			}

			return minNode;
		}
	}
}
