/*
 * Holds event requests, each made as a resource request carrying a resource.
 */
namespace PC.Logistics
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "PCEventRequestsManager", menuName = "PC/Managers/Logistics/EventRequests")]
	public class PCEventRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource> { }
}
