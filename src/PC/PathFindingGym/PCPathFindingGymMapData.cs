using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace PC.PathFindingGym
{
    [CreateAssetMenu(fileName = "PCPathFindingGymMapData", menuName = "PC/Tests/Gyms/PCPathFindingGym/MapData")]
    public class PCPathFindingGymMapData : SerializedScriptableObject
    {
        [SerializeField]
        [HideInInspector]
        private int[,] MapData;

        [SerializeField]
        public List<(Vector2Int, Vector2Int)> Paths { get; private set; }

        [SerializeField]
        private int NewMapWidth;
        [SerializeField]
        private int NewMapHeight;

        public bool IsAnyMapDataSerialized => MapData != null;

        public int Width => IsAnyMapDataSerialized ? MapData.GetLength(0) : 0;
        public int Height => IsAnyMapDataSerialized ? MapData.GetLength(1) : 0;

        public void GenerateMapData()
        {
            MapData = CreateEmptyMapData(NewMapWidth, NewMapHeight);

            SaveAsset();
        }

        private int[,] CreateEmptyMapData(int width, int height)
        {
            int[,] data = new int[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    data[x, y] = -1;
                }
            }

            return data;
        }

        public void SaveRuntimeData(PCPathFindingGymMapInstance mapInstance, HashSet<PCPathFindingGymLogisticPath> paths)
        {
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    MapData[i, j] = mapInstance.MapTiles[i, j].StructureData.RuntimeID;
                }
            }

            Paths = new List<(Vector2Int, Vector2Int)>();

            foreach (PCPathFindingGymLogisticPath path in paths)
            {
                Paths.Add((path.PathFindingData.Start, path.PathFindingData.End));
            }

            SaveAsset();
        }

        private void SaveAsset()
        {
#if UNITY_EDITOR
            UnityEditor.EditorUtility.SetDirty(this);
            UnityEditor.AssetDatabase.SaveAssetIfDirty(this);
#endif
        }

        public bool IsInMapDimension(Vector2Int position)
        {
            return IsInMapDimension(position.x, position.y);
        }

        public bool IsInMapDimension(int x, int y)
        {
            return x >= 0
                && x < Width
                && y >= 0
                && y < Height;
        }

        public int GetIDFromMapData(int x, int y)
        {
            return MapData[x, y];
        }
    }
}
