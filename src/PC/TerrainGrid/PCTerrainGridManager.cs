namespace PC.TerrainGrid
{
	using System.Collections.Generic;
	using PC.Logistics;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The map: a tile for each character of its rows (row y, column x): a digit is the tile's path
	/// weight, '#' a tile that paths can't cross, '?' an exploration point of weight 1. The building
	/// manager's structures stand on its tiles.
	/// </summary>
	[CreateAssetMenu(fileName = "PCTerrainGridManager", menuName = "PC/Managers/TerrainGridManager")]
	public class PCTerrainGridManager : VMSerializableScriptableObject
	{
		[Inject] private PCBuildingManager BuildingManager;
		[Inject] private PCPathFinding PathFinding;

		[SerializeField] private List<string> Rows = new List<string>();

		public PCTerrainGridTile[,] Tiles { get; private set; }

		public void Initialize()
		{
			this.Tiles = new PCTerrainGridTile[this.Rows[0].Length, this.Rows.Count];
			for (int y = 0; y < this.Rows.Count; y++)
			{
				for (int x = 0; x < this.Rows[y].Length; x++)
				{
					char tile = this.Rows[y][x];
					this.Tiles[x, y] = this.GenericFactory.Create<PCTerrainGridTile>(this, $"Tile ({x}, {y})");
					this.Tiles[x, y].Initialize(new Vector2Int(x, y), tile == '#' ? -1 : tile == '?' ? 1 : tile - '0', tile == '?');
				}
			}

			foreach (var structure in this.BuildingManager.Structures)
				this.GetTile(structure.Tile).SetStructure(structure);
			this.PathFinding.Initialize(this.Tiles);
		}

		public PCTerrainGridTile GetTile(Vector2Int position) => this.Tiles[position.x, position.y];
	}

	/// <summary>
	/// A tile of the map: its path weight, its logistic point and the structure on it.
	/// </summary>
	public class PCTerrainGridTile : VMSerializableScriptableObject
	{
		[field: SerializeField] public float Weight { get; private set; }
		[field: SerializeField] public PCLogisticPoint LogisticPoint { get; private set; }
		[SerializeField] private PCStructureInstance Structure;

		public void Initialize(Vector2Int position, float weight, bool explorationPoint)
		{
			this.Weight = weight;
			this.LogisticPoint = explorationPoint ? this.GenericFactory.Create<PCLogisticExplorationPoint>(this) : this.GenericFactory.Create<PCLogisticPoint>(this);
			this.LogisticPoint.Initialize(this, position);
		}

		public void SetStructure(PCStructureInstance structure) => this.Structure = structure;

		public bool TryGetStructure(out PCStructureInstance structure)
		{
			structure = this.Structure;
			return structure != null;
		}

		public Vector2Int GetLogisticPosition() => this.LogisticPoint.TilePosIndex;
	}
}
