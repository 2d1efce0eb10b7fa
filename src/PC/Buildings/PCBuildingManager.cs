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

	public class PCBuildingManagerState : VMSerializableScriptableObject
	{
		public List<PCDerelictInstance> Derelicts = new List<PCDerelictInstance>();

		public List<PCDerelictInstance> GetAllDerelictsWithEvent(string eventId) => this.Derelicts.FindAll(d => d.EventId == eventId);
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

	public class PCBuilding : VMScriptableObject
	{
		[field: SerializeField] public PCBuildingAsset Asset { get; private set; }

		public class Factory : PlaceholderFactory<PCBuilding> { }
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

	public class PCBuildingInstance : VMScriptableObject
	{
		[field: SerializeField] public PCBuilding Building { get; private set; }
	}

	public class PCBuildingAsset : PCAsset<PCDataBuildingsTuple> { }

	/// <summary>
	/// A building's data: the IDs of the resources that it provides.
	/// </summary>
	[Serializable]
	public class PCDataBuildingsTuple : PCDataNamedTuple
	{
		public List<string> Resources = new List<string>();
	}

	/// <summary>
	/// A structure being built.
	/// </summary>
	public class PCConstructionCommand : VMScriptableObject { }

	/// <summary>
	/// A structure being taken down.
	/// </summary>
	public class PCDeconstructionCommand : VMScriptableObject { }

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
