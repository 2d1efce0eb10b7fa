namespace PC.Logistics
{
	/// <summary>
	/// The logistic point of a tile that explore requests send executors to.
	/// </summary>
	public class PCLogisticExplorationPoint : PCLogisticPoint
	{
	}
}
