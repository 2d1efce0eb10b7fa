namespace PC.Logistics
{
	using PC.Citizens;
	using PC.TerrainGrid;
	using UnityEngine;

	/// <summary>
	/// A citizen that carries requests from its base, up to its capacity of resources at a time.
	/// </summary>
	public class PCLogisticRequestExecutor : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizen Citizen { get; private set; }
		[field: SerializeField] public PCTerrainGridTile ExecutorBase { get; private set; }
		[field: SerializeField] public int Capacity { get; private set; }
		[field: SerializeField] public PCLogisticRequestExecuteCommand RequestExecuteCommand { get; set; }

		public void Initialize(PCCitizen citizen, PCTerrainGridTile executorBase, int capacity)
		{
			this.Citizen = citizen;
			this.ExecutorBase = executorBase;
			this.Capacity = capacity;
		}

		public bool IsExecutingRequest() => this.RequestExecuteCommand != null;
	}
}
