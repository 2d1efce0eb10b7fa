namespace PC
{
	using System;
	using System.Collections.Generic;
	using PC.Citizens;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The buildings' manager: places the derelicts of its data; its structures stand on the map's tiles.
	/// </summary>
	public class PCBuildingManager : PCManagerWithState<PCBuildingManagerState>
	{
		[SerializeField] private List<PCDerelictInstance> Derelicts = new List<PCDerelictInstance>();
		[field: SerializeField] public List<PCStructureInstance> Structures { get; private set; } = new List<PCStructureInstance>();

		public void Initialize()
		{
			this.State.Derelicts.AddRange(this.Derelicts);
		}
	}

	/// <summary>
	/// A ruin on the map that holds an event.
	/// </summary>
	[Serializable]
	public class PCDerelictInstance
	{
		public string EventId;
		[field: SerializeField] public PCStructureInstance ProvideStructureInstance { get; private set; }
	}

	public class PCBuildingFunction
	{
		public class FunctionFactory : PlaceholderFactory<PCDataBuildingsModesTuple.EFunctionType, PCBuildingFunctionAbstract> { }
	}

	public class PCBuildingFunctionAbstract { }

	public class PCDataBuildingsModesTuple
	{
		public enum EFunctionType { }
	}

	public interface IBuildingAccommodationDistributor { }

	public class PCBuildingAccommodationResettlementManager { }

	public class PCBuildingFunctionModuleCitizensHolder { }

	public class PCBuildingFunctionResourceWarehouse { }

	/// <summary>
	/// What stands on a tile of the map: a building, a construction or a deconstruction.
	/// </summary>
	[Serializable]
	public class PCStructureInstance
	{
		public string Name;
		public Vector2Int Tile;
		[SerializeField] private VMScriptableObject Content;

		public VMScriptableObject GetStructureContent() => this.Content;
	}

	/// <summary>
	/// The citizens that use a place for an activity.
	/// </summary>
	public class PCStructureContentUsageSlots
	{
		public List<PCCitizen> ActiveUsers = new List<PCCitizen>();
	}
}
