/*
 * Path request type for the game's tile A* nodes; it adds nothing.
 */
namespace PC.Logistics
{
	using VM.Pathfinding;

	public class PCPathFindingData : PCAbstractPathFindingData<PCAStarNode, PCPathFindingData>
	{
	}
}
