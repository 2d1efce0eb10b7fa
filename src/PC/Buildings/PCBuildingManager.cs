namespace PC
{
	using Zenject;

	/// <summary>
	/// The buildings' manager; this slice places no buildings yet, so there is nothing to set up.
	/// </summary>
	public class PCBuildingManager : PCManagerWithState<PCBuildingManagerState>
	{
		public void Initialize()
		{
		}
	}

	public class PCBuildingManagerState : VMSerializableScriptableObject { }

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

	public class PCStructureInstance { }

	public class PCStructureContentUsageSlots { }
}
