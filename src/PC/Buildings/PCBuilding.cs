/*
 * A building, made through its Zenject factory, that points to its authored asset.
 */
namespace PC
{
	using UnityEngine;
	using Zenject;

	public class PCBuilding : VMScriptableObject
	{
		[field: SerializeField] public PCBuildingAsset Asset { get; private set; }

		public class Factory : PlaceholderFactory<PCBuilding> { }
	}
}
