/*
 * A search node's state; a new node's Status starts at None.
 */
namespace AStar {
	public enum AStarNodeStatus {
		None,
		Open,
		Closed,
	}
}
