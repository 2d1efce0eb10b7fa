/*
 * Holds explore requests, which executors take along with the other managers' requests.
 */
namespace PC.Logistics
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "PCExploreRequestsManager", menuName = "PC/Managers/Logistics/ExploreRequests")]
	public class PCExploreRequestsManager : PCLogisticRequestsManager<PCLogisticRequestExplore> { }
}
