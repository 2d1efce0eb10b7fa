namespace PC.Logistics
{
	/// <summary>
	/// Explores its provider, a tile with an exploration point, and reports to its destination.
	/// </summary>
	public class PCLogisticRequestExplore : PCLogisticRequest
	{
	}
}
