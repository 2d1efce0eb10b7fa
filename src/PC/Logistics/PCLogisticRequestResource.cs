namespace PC.Logistics
{
	using System;
	using System.Linq;
	using PC.TerrainGrid;
	using UnityEngine;
	using VM;

	/// <summary>
	/// Brings an amount of a resource; its provider is the nearest building that provides the
	/// resource. An executor carries what it can, and the rest makes a new request.
	/// </summary>
	public class PCLogisticRequestResource : PCLogisticRequest
	{
		[field: SerializeField] public PCResource Resource { get; private set; }
		[field: SerializeField] public int GoalAmount { get; private set; }
		[field: SerializeField] public int ExecutingAmount { get; private set; }

		public override void Initialize(PCDataLogisticRequestTuple data, Action<PCDataLogisticRequestTuple> makeRequest)
		{
			this.Resource = this.ResourceManager.GetResource(data.Resource);
			this.GoalAmount = data.Amount;
			base.Initialize(data, makeRequest);
		}

		public override void FindProvider()
		{
			this.SetProvider(this.TerrainGrid.Tiles.Cast<PCTerrainGridTile>()
				.Where(tile => tile.TryGetStructure(out var structure) && structure.GetStructureContent() is PCBuildingInstance building
					&& building.Building.Asset.Data.Resources.Contains(this.Resource.Asset.Data.ID))
				.OrderBy(tile => tile.GetLogisticPosition().DistanceSquared(this.Destination.TilePosIndex))
				.FirstOrDefault());
		}

		public override void Start(PCLogisticRequestExecutor executor)
		{
			this.ExecutingAmount = Math.Min(this.GoalAmount, executor.Capacity);
			base.Start(executor);
		}

		public override void Complete()
		{
			if (this.GoalAmount > this.ExecutingAmount)
				this.MakeRequest(this.Data.WithAmount(this.GoalAmount - this.ExecutingAmount));
		}
	}
}
