/*
 * Starts by creating one selection button per entry in the gym manager's structure dictionary,
 * under ElementsRoot.
 */
using UnityEngine;
namespace PC.PathFindingGym
{
    public class PCPathFindingGymSelectionPanel : MonoBehaviour
    {
        [SerializeField] private PCPathFindingGymSelectionButton SelectionButtonAsset;
        [SerializeField] private PCPathFindingGymController GymController;
        [SerializeField] private Transform ElementsRoot;

        private void Start()
        {
            foreach (var structureData in GymController.GymManager.StructuresData.Structures)
            {
                var sb = GameObject.Instantiate(SelectionButtonAsset, ElementsRoot);
                sb.Initialize(GymController, structureData.Value);
            }
        }
    }
}
