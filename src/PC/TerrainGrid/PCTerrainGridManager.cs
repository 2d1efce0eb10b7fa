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
}
