/*
 * Records what the camera should show: a tile position taken from a structure or exploration
 * point, or a citizen to follow, and logs each request. Each request overwrites only its own
 * field, so CameraFocus and FocusedCitizen can both hold values at once.
 */
namespace PC.TerrainGrid
{
	using PC.Citizens;
	using PC.Logistics;
	using UnityEngine;

	/// <summary>
	/// The terrain grid: focuses the camera on what the game asks for.
	/// </summary>
	public class PCTerrainGridController : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so when several controllers exist, the last one awakened is the one
		/// callers reach.
		/// </summary>
		public static PCTerrainGridController Instance { get; private set; }

		[field: SerializeField] public Vector2Int CameraFocus { get; private set; }
		[field: SerializeField] public PCCitizen FocusedCitizen { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void RequestFocusOnStructureInstance(PCStructureInstance structureInstance, bool focusOnSelection, bool focusUI = false, bool focusBoard = false)
		{
			this.CameraFocus = structureInstance.Tile;
			// The three flags only change this log message; nothing here stores them.
			Debug.Log($"Camera focused on structure [{structureInstance.Name}] at {this.CameraFocus}" + (focusOnSelection ? " and its selection" : "") + (focusUI ? " and its UI" : "") + (focusBoard ? " and the board" : ""));
		}

		/// <summary>
		/// The camera follows the citizen; nothing happens for no citizen.
		/// </summary>
		public void RequestFocusOnCitizen(PCCitizen citizen)
		{
			// The implicit bool test is false for a null citizen, so FocusedCitizen keeps its
			// previous value.
			if (!citizen)
				return;
			this.FocusedCitizen = citizen;
			Debug.Log($"Camera focused on citizen [{citizen.ID}]");
		}

		public void RequestFocusOnExplorationPoint(PCLogisticExplorationPoint explorationPoint)
		{
			this.CameraFocus = explorationPoint.TilePosIndex;
			Debug.Log($"Camera focused on exploration point at {this.CameraFocus}");
		}
	}
}
