/*
 * Loads the manager's map and structure assets into a fresh map instance and draws it by writing
 * one pixel per tile into a texture on the map renderer's shared material. The user then paints
 * tiles with the mouse. Awake assigns runtime IDs and calls LoadMapData. LoadMapData scales the
 * renderer and sets the shader tile-size floats, then calls PrepareMap, which rebuilds the map
 * instance, the texture and the path-finding grid, in that order. Each frame, Update turns the
 * mouse position into tile coordinates and paints the selected structure or clears the tile. Save
 * writes the tiles and used paths back to the asset, then reloads without moving the renderer.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using VM;
using VM.Pathfinding;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymController : SerializedMonoBehaviour
    {
        /// <summary>
        /// Pixels per tile. The renderer scale is tiles times TileSize, and mouse and capsule
        /// positions divide by it again, so a 40-tile-wide map at 25 becomes 1000 wide.
        /// </summary>
        [field: SerializeField]
        public int TileSize { get; private set; } = 25;

        [SerializeField]
        private SpriteRenderer MapRenderer;

        [SerializeField]
        private EventSystem EventSystem;

        [SerializeField]
        public PCPathFindingGymManager GymManager { get; private set; }

        [SerializeField]
        private PCPathFindingGymPathFinding PathFinding;

        [SerializeField]
        private PCPathFindingGymPathListController PathListController;

        private PCPathFindingGymStructureData _SelectedStructure;
        public PCPathFindingGymStructureData SelectedStructure
        {
            get
            {
                return _SelectedStructure;
            }
            set
            {
                // The backing field is always updated, but EventStructureSelected fires only for a
                // non-null value, so clearing the selection raises no event.
                _SelectedStructure = value;
                if (value != null)
                {
                    EventStructureSelected?.Invoke();
                }
            }
        }

        /// <summary>
        /// Holds one pixel per tile at the tile's own (x, y). This controller owns it and destroys
        /// it when it is replaced and in OnDestroy.
        /// </summary>
        private Texture2D StructuresTexture;

        /// <summary>
        /// Can be outside the map or negative, so SetStructureData checks bounds before using it.
        /// </summary>
        public Vector2Int CurrentCoords { get; private set; }

        public event Action EventTextureCreated;
        public event Action EventRefreshPosition;
        public event Action EventStructureSelected;

        [NonSerialized, Inject]
        public VMSerializableScriptableObject.VMGenericFactory Factory;

        public PCPathFindingGymMapInstance MapInstance { get; private set; }

        private void Awake()
        {
            // Runs before the map is built, because tiles and painting compare structure
            // RuntimeIDs.
            GymManager.StructuresData.AssignRuntimeIDs();

            LoadMapData(refreshPosition: true);
        }

        private void PreInitializeManager<TRuntimeState>(PCManagerWithState<TRuntimeState> manager)
            where TRuntimeState : VMSerializableScriptableObject
        {
            manager.PreInitialize();
            manager.SetParent(GymManager);
        }

        public void OnDestroy()
        {
            if (StructuresTexture)
            {
                DestroyImmediate(StructuresTexture);
            }
        }

        private void PrepareMap(bool refreshPosition)
        {
            if (MapInstance)
            {
                DestroyImmediate(MapInstance);
            }

            // Any earlier instance is destroyed first. The texture below takes its size and colors
            // from this new instance, so the instance must exist before it.
            MapInstance = Factory.Create<PCPathFindingGymMapInstance>(GymManager, "PathFindingGym");
            MapInstance.Initialize(GymManager.MapData, GymManager.StructuresData);

            if (StructuresTexture)
            {
                DestroyImmediate(StructuresTexture);
            }

            StructuresTexture = new Texture2D(MapInstance.MapData.Width, MapInstance.MapData.Height);

            for (int i = 0; i < MapInstance.MapData.Width; i++)
            {
                for (int j = 0; j < MapInstance.MapData.Height; j++)
                {
                    // Apply is deferred so the whole grid is uploaded once by the Apply call after
                    // the loop instead of once per pixel.
                    SetDataToTexture(StructuresTexture, MapInstance.MapTiles[i, j].StructureData.Color, i, j, apply: false);
                }
            }

            StructuresTexture.Apply();

            // This writes to the shared material, so every renderer using that material sees the
            // new texture.
            MapRenderer.sharedMaterial.SetTexture("_StructureTexture", StructuresTexture);

            if (refreshPosition)
            {
                // Half of the scale divided by the same factor of 100 that GetMouseToTileCoords
                // uses. With scale 1000 the renderer sits at 5 world units on that axis.
                Vector3 newPosition = new Vector3(MapRenderer.transform.localScale.x / 2 / 100, MapRenderer.transform.localScale.y / 2 / 100, 0.0f);
                MapRenderer.transform.position = newPosition;

                // EventRefreshPosition fires before EventTextureCreated, and both fire before the
                // path-finding grid is rebuilt.
                EventRefreshPosition?.Invoke();
            }

            EventTextureCreated?.Invoke();

            PathFinding.Initialize(MapInstance);
        }

        private void LoadMapData(bool refreshPosition)
        {
            // Missing or never-generated map data only logs an error and returns, so the previous
            // map, texture and grid stay in place.
            if (GymManager.MapData == null || !GymManager.MapData.IsAnyMapDataSerialized)
            {
                Debug.LogError("Incorrect Map Data Asset!");

                return;
            }

            MapRenderer.transform.localScale = new Vector3(GymManager.MapData.Width * TileSize, GymManager.MapData.Height * TileSize, 1);

            // The fraction of the texture one tile covers. For example, a width of 40 gives 0.025.
            MapRenderer.sharedMaterial.SetFloat("_TileSizeX", 1.0f / GymManager.MapData.Width);
            MapRenderer.sharedMaterial.SetFloat("_TileSizeY", 1.0f / GymManager.MapData.Height);

            PrepareMap(refreshPosition);
        }

        public void Save()
        {
            MapInstance.Save(PathListController.UsedPaths);

            // Reloading recreates the map instance and the path-finding grid from the asset that
            // was just saved.
            Refresh();
        }

        public void Refresh()
        {
            LoadMapData(refreshPosition: false);
        }

        private void SetStructureData(int id, int x, int y)
        {
            if (MapInstance.MapData.IsInMapDimension(x, y))
            {
                // Skipping a tile that already has this ID keeps a held mouse button from
                // re-uploading the texture every frame.
                if (MapInstance.MapTiles[x, y].StructureData.RuntimeID == id)
                {
                    return;
                }

                MapInstance.MapTiles[x, y].SetStructure(id);
                // Apply is true here, so each changed tile is uploaded at once.
                SetDataToTexture(StructuresTexture, MapInstance.MapTiles[x, y].StructureData.Color, x, y, apply: true);
            }
        }


        public static void SetDataToTexture(Texture2D texture, Color color, int x, int y, bool apply = true)
        {
            texture.SetPixel(x, y, color);

            if (apply)
            {
                texture.Apply();
            }
        }

        private void Update()
        {
            CurrentCoords = GetMouseToTileCoords();

            StructureSettingUpdate();
        }

        private void StructureSettingUpdate()
        {
            int? newValue = null;

            if (SelectedStructure != null)
            {
                if (Input.GetMouseButton(0))
                {
                    // The left button wins when both buttons are held. The right button writes -1,
                    // the same value an empty map is filled with.
                    newValue = SelectedStructure.RuntimeID;
                }
                else if (Input.GetMouseButton(1))
                {
                    newValue = -1;
                }
            }

            // Painting is skipped while the pointer is over a UI element.
            if (newValue.HasValue && !EventSystem.current.IsPointerOverGameObject())
            {
                SetStructureData(newValue.Value, CurrentCoords.x, CurrentCoords.y);
            }
        }

        private Vector2Int GetMouseToTileCoords()
        {
            // World units times 100 give pixels, and pixels divided by TileSize give the tile
            // index, rounded down so positions left of or below the origin give negative tiles.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) * 100;

            // For example, a world x of 1.3 becomes 130, and 130 / 25 = 5.2, which gives tile 5. A
            // world x of -0.1 becomes -10, which gives tile -1.
            return new Vector2Int(Mathf.FloorToInt(mousePosition.x / TileSize), Mathf.FloorToInt(mousePosition.y / TileSize));
        }
    }

}
