/*
 * The runtime form of a map asset. It holds one tile object per cell, created through
 * GenericFactory and initialized from the ID stored at that cell plus the shared structures data.
 * Save passes the tiles back to the map data asset to be written out.
 */
using System.Collections.Generic;
using UnityEngine;
using VM;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymMapInstance : VMSerializableScriptableObject
    {
        [field: SerializeField]
        public PCPathFindingGymTile[,] MapTiles { get; private set; }

        [field: SerializeField]
        public PCPathFindingGymMapData MapData { get; private set; }

        [field: SerializeField]
        public PCPathFindingGymStructuresData StructuresData { get; private set; }

        public void Initialize(PCPathFindingGymMapData mapData, PCPathFindingGymStructuresData structuresData)
        {
            MapData = mapData;
            StructuresData = structuresData;

            name = "Map";

            // Dimensions come from the map data, so an asset with no serialized data yields a 0x0
            // grid.
            MapTiles = CreateMapData(MapData.Width, MapData.Height);
        }

        private PCPathFindingGymTile[,] CreateMapData(int width, int height)
        {
            PCPathFindingGymTile[,] data = new PCPathFindingGymTile[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    data[x, y] = GenericFactory.Create<PCPathFindingGymTile>(this);
                    // Positions are in tile units, (x, y, 0). The path capsule later scales them
                    // by the tile size to get world coordinates.
                    data[x, y].Initialize(MapData.GetIDFromMapData(x, y), StructuresData, new Vector3(x * 1, y * 1, 0));
                }
            }

            return data;
        }

        public void Save(HashSet<PCPathFindingGymLogisticPath> paths)
        {
            MapData.SaveRuntimeData(this, paths);
        }
    }
}
