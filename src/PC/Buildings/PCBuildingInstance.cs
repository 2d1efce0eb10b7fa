/*
 * Refers to one building, which is saved under the name Building.
 */
namespace PC
{
	using UnityEngine;

	public class PCBuildingInstance : VMScriptableObject
	{
		[field: SerializeField] public PCBuilding Building { get; private set; }
	}
}
