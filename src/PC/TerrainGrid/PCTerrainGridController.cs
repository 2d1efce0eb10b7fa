namespace PC.TerrainGrid
{
	using UnityEngine;

	/// <summary>
	/// The terrain grid: focuses the camera on what the game asks for.
	/// </summary>
	public class PCTerrainGridController : MonoBehaviour
	{
		[field: SerializeField] public Vector2Int CameraFocus { get; private set; }

		public void RequestFocusOnStructureInstance(PCStructureInstance structureInstance, bool focusOnSelection)
		{
			this.CameraFocus = structureInstance.Tile;
			Debug.Log($"Camera focused on structure [{structureInstance.Name}] at {this.CameraFocus}" + (focusOnSelection ? " and its selection" : ""));
		}
	}
}
