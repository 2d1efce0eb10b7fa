/*
 * Asset-menu manager for resource requests, which the generic requests manager creates and keeps.
 */
namespace PC.Logistics
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "PCResourceRequestsManager", menuName = "PC/Managers/Logistics/ResourceRequests")]
	public class PCResourceRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource>, IResourceRequestManager { }
}
