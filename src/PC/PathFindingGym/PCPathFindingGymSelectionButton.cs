/*
 * A button for one structure type that shows the type's color, label and weight. Clicking it makes
 * that type the controller's selected structure. Initialize removes the click listener before
 * adding it, so calling Initialize again does not fire the click twice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace PC.PathFindingGym
{
    public class PCPathFindingGymSelectionButton : MonoBehaviour
    {
        [SerializeField] private Image Background;
        [SerializeField] private TextMeshProUGUI Label;
        [SerializeField] private TextMeshProUGUI Weight;
        [SerializeField] private Button Button;
        private PCPathFindingGymController GymController;
        private PCPathFindingGymStructureData StructureData;

        public void Initialize(PCPathFindingGymController gymController, PCPathFindingGymStructureData structureData)
        {
            GymController = gymController;
            StructureData = structureData;
            Background.color = StructureData.Color;
            Label.SetText(StructureData.Label);
            Weight.SetText("W: " + StructureData.Weight.ToString());
            Button.onClick.RemoveListener(OnClick);
            Button.onClick.AddListener(OnClick);
        }
        private void OnClick()
        {
            GymController.SelectedStructure = StructureData;
        }
    }
}
