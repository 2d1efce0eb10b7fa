/*
 * Holds construction requests; each one is a resource request carrying an amount of a resource.
 */
namespace PC.Logistics
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "PCConstructionsRequestsManager", menuName = "PC/Managers/Logistics/ConstructionsRequests")]
	public class PCConstructionsRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource> { }
}
