/*
 * Asset-menu manager that creates and keeps scavenge requests through the generic base.
 */
namespace PC.Logistics
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "PCScavengeRequestsManager", menuName = "PC/Managers/Logistics/ScavengeRequests")]
	public class PCScavengeRequestsManager : PCLogisticRequestsManager<PCLogisticRequestScavenge> { }
}
