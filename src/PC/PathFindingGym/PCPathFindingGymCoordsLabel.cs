/*
 * Shows the controller's current tile coordinates in a label. The text is rewritten only when they
 * differ from the last written value, and the empty initial value forces a first write.
 */
using TMPro;
using UnityEngine;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymCoordsLabel : MonoBehaviour
    {
        [SerializeField]
        private PCPathFindingGymController GymController;

        [SerializeField]
        private TextMeshProUGUI Label;

        private Vector2Int? PrevValue;

        private void Update()
        {
            if (!PrevValue.HasValue || PrevValue.Value != GymController.CurrentCoords)
            {
                Label.SetText(GymController.CurrentCoords.ToString());

                PrevValue = GymController.CurrentCoords;
            }
        }
    }
}
