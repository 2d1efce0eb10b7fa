namespace PC
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The buildings' manager: places the derelicts of its data.
	/// </summary>
	public class PCBuildingManager : PCManagerWithState<PCBuildingManagerState>
	{
		[SerializeField] private List<PCDerelictInstance> Derelicts = new List<PCDerelictInstance>();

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

	public class PCBuildingInstance { }

	/// <summary>
	/// What stands on a tile of the map.
	/// </summary>
	[Serializable]
	public class PCStructureInstance
	{
		public string Name;
		public Vector2Int Tile;
	}

	public class PCStructureContentUsageSlots { }
}
