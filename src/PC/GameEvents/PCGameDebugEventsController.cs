/*
 * Drives an in-game debug panel that inspects and forces game events, quests and leader comments.
 * The static Mode picks which of four views is shown. Start maps that mode onto the dropdown's
 * content mode, wires the UI listeners and fills the conditions view once. Dropdown, filter and
 * toggle changes rebuild the list through the dropdown's ContentMode setter and refresh the
 * conditions view, which also shows or hides controls and relabels buttons for the mode. Update
 * rewrites the extra info label every frame with timing state for the current mode, and the
 * trigger button forces the selected entry to activate, start or succeed.
 */
using PC.Citizens;
using System.Collections.Generic;
using System.Linq;
using PC.Quests;
using PC.TerrainGrid;
using VM;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace PC.GameEvents
{
    public class PCGameDebugEventsController : MonoBehaviour
    {
        [Inject] private PCGameEventsManager EventsManager;
        [Inject] private PCTimeManager TimeManager;
        [Inject] private PCQuestManager QuestManager;
        [Inject] private PCCitizenLeadersCommentsManager LeadersCommentsManager;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PC.PCInput.IInputManager InputManager;
        [Inject] private PCDefaults Defaults;
        [Inject] private PCBuildingManager BuildingManager;
        /// <summary>
        /// Optional and lazy, and only OnTryFindButtonTapped reads its Value.
        /// </summary>
        [InjectOptional] private LazyInject<PCTerrainGridController> GridController;

        [SerializeField] private Button triggerEventButton;
        [SerializeField] private Button TryFindButton;
        [SerializeField] private Button PrevButton;
        [SerializeField] private Button NextOrRefreshButton;
        [SerializeField] private Toggle ShowOnlyStartEventsToggle;
        [SerializeField] private PCGameDebugEventsSelectEventDropdown SelectEventDropdown;
        [SerializeField] private PCGameDebugEventsConditionsView ConditionsView;
        [SerializeField] private InputField FilterInputField;
        [SerializeField] private Toggle ShowExtraInfoLabel;
        [SerializeField] private TMP_Text ExtraInfoLabel;

        /// <summary>
        /// Static, so the chosen view survives unloading and reloading the panel scene. Start reads
        /// it once to pick the dropdown content, so changing it afterwards leaves the list out of
        /// step with the controls and the trigger behaviour.
        /// </summary>
        public static ConditionsDebugUIMode Mode = ConditionsDebugUIMode.CurrentQuest;

        public enum ConditionsDebugUIMode
        {
            Events = 0,
            CurrentQuest = 1,
            AllWaitingQuests = 2,
            InGameComments = 3
        }

        private void Start()
        {
            // Registers this object under the Debug input context, and ClosePanel releases it with
            // the same gameObject before the scene unloads.
            InputManager.EnableInputContext(PC.PCInput.EInputContext.Debug, gameObject);

            // In Events mode this sets the content from the toggle, and the choice below keeps it.
            refreshDropdownMode();
            ShowHideExtraInfoLabel();


            // Each ContentMode assignment rebuilds the list, even when the value is unchanged. The
            // mapping is: AllWaitingQuests to WaitingQuests, InGameComments to InGameComments,
            // CurrentQuest to CurrentQuests, and Events keeps what refreshDropdownMode set from
            // the toggle.
            var dropdown = SelectEventDropdown.GetComponent<Dropdown>();
            SelectEventDropdown.ContentMode =
                Mode == ConditionsDebugUIMode.AllWaitingQuests
                    ? PCGameDebugEventsSelectEventDropdown.EventsDropdownContentMode.WaitingQuests
                    : SelectEventDropdown.ContentMode;
            if (Mode == ConditionsDebugUIMode.InGameComments)
            {
                SelectEventDropdown.ContentMode =
                    PCGameDebugEventsSelectEventDropdown.EventsDropdownContentMode.InGameComments;
            }

            if (Mode == ConditionsDebugUIMode.CurrentQuest)
            {
                SelectEventDropdown.ContentMode =
                    PCGameDebugEventsSelectEventDropdown.EventsDropdownContentMode.CurrentQuests;
            }

            // Choosing another entry refreshes the conditions view for it.
            dropdown.onValueChanged.AddListener((value) => { refreshConditionsView(); });

            ShowOnlyStartEventsToggle.onValueChanged.AddListener((value) => { refreshDropdownMode(); });

            ShowExtraInfoLabel.onValueChanged.AddListener((value) => { ShowHideExtraInfoLabel(); });

            // Fills the view for the initial selection, since no selection change has fired yet.
            refreshConditionsView();

            FilterInputField.onValueChanged.AddListener(myTextChanged);
        }

        /// <summary>
        /// Stores the filter and rebuilds the list, which puts the selection back on the first
        /// entry. It then refreshes the conditions view directly, so the view follows the rebuilt
        /// list even when the selected index stays at zero.
        /// </summary>
        public void myTextChanged(string newText)
        {
            SelectEventDropdown.FilterText = newText;
            refreshDropdownMode();
            refreshConditionsView();
        }

        public void Update()
        {
            // The label text is rebuilt from scratch every frame, starting with the current tick.
            string info = "current tick: " + TimeManager.CurrentTick + " \n";
            bool isEventsMode = false;
            if (Mode == ConditionsDebugUIMode.Events)
            {
                isEventsMode = true;

                // Index 0 of the selection controllers is read as regular events and index 1 as
                // mini events.
                info += "Regular Events: " +
                        InfoForSelectioncontroller(EventsManager.GetState().EventsSelectionControllers[0]);

                info += "Mini Events: " +
                        InfoForSelectioncontroller(EventsManager.GetState().EventsSelectionControllers[1]);
            }
            else if (Mode == ConditionsDebugUIMode.AllWaitingQuests)
            {
                // Set here too, so the lags line below also appears for waiting quests, not only
                // for events.
                isEventsMode = true;
                // Regular quests take FirstQuestHardCheckTicks() as their first check. Leader law
                // and leader needs quests read fixed first-check times from the data instead.
                info += $"Regular Quests: next check in {HowManyTicksLeft(Defaults.Data.StandardQuestCheckTime, Defaults.FirstQuestHardCheckTicks())}\n";
                info += $"Leader Law Quests: next check in {HowManyTicksLeft(Defaults.Data.StandardLeaderLawsQuestCheckTime, Defaults.Data.FirstLeaderLawsQuestCheckTime)}\n";
                info += $"Leader Needs Quests: next check in {HowManyTicksLeft(Defaults.Data.StandardLeaderNeedsQuestCheckTime, Defaults.Data.FirstLeaderNeedsQuestCheckTime)}\n";
            }

            else if(Mode == ConditionsDebugUIMode.InGameComments)
            {
                info +=  LeadersCommentsManager.GetState().GetDebugCommentsListCountState() + "\n\n";
                info += $"ticks left to interval check: {LeadersCommentsManager.GetState().GetTicksLeftToIntervalComments()}\n";
                info += $"QueuedComments: \n{LeadersCommentsManager.GetState().GetQueuedCommentsDebugString()}";
                info += $"| {LeadersCommentsManager.GetState().GetTimeLeftToComments()}\n";
                info += $"QueuedSnippets: \n{LeadersCommentsManager.GetState().GetQueuedSnippetsDebugString()}";
                info += $"| {LeadersCommentsManager.GetState().GetTimeLeftToSnippet()}\n";

                info += $"\nLAST SHOWN: {LeadersCommentsManager.GetState().LastCommentDebugString()}";

            }

            if (isEventsMode)
            {
                info += $"\n{EventsManager.GetState().LagsController.DebugString()}";
            }

            // Written even while the label is hidden, so turning the toggle on shows current text
            // at once.
            ExtraInfoLabel.text = info;
        }

        /// <summary>
        /// Counts ticks to the next periodic check. Before the first check it counts down to
        /// firstCheckTime, and afterwards to the next multiple of standardCheckTime past it. With
        /// standard 100 and first 50: tick 30 gives 20, tick 175 gives 100 - (125 % 100) = 75, and
        /// tick 150 gives a full 100 rather than 0.
        /// </summary>
        private int HowManyTicksLeft(int standardCheckTime, int firstCheckTime)
        {
            if (TimeManager.CurrentTick < firstCheckTime)
            {
                return firstCheckTime - TimeManager.CurrentTick;
            }
            else
            {
                return standardCheckTime - ((TimeManager.CurrentTick - firstCheckTime) % standardCheckTime);
            }
        }

        /// <summary>
        /// Describes one selection controller's phase as a single line: checking now, waiting for
        /// TickToStartCheck while the check loop is active, or counting toward the start of the
        /// next loop.
        /// </summary>
        private string InfoForSelectioncontroller(PCAbstractGameEventsSelectionController eventsSelectionControllers)
        {
            var info = "";
            if (eventsSelectionControllers.IsCheckingEvents())
            {
                info += "checking now ...";
            }
            else if (eventsSelectionControllers.CheckLoopActive)
            {
                info += $"next check in {eventsSelectionControllers.TickToStartCheck - TimeManager.CurrentTick}";
            }
            else
            {
                // This branch measures against GameCurrentTick minus CheckLoopOffset rather than
                // CurrentTick. The random start delay is only printed as its x,y range and is not
                // added to the count.
                info += $"next loop in {eventsSelectionControllers.EventRerollTime - (TimeManager.GameCurrentTick - eventsSelectionControllers.CheckLoopOffset)}" +
                        $" + random({ eventsSelectionControllers.EventsStartCheckDelay.x},{ eventsSelectionControllers.EventsStartCheckDelay.y})";


            }

            info += "\n";

            return info;
        }

        /// <summary>
        /// In Events mode the toggle chooses between starting events only and all events. Other
        /// modes reassign the value unchanged, because the setter's rebuild is what applies the
        /// current filter.
        /// </summary>
        private void refreshDropdownMode()
        {
            if (Mode == ConditionsDebugUIMode.Events)
            {
                SelectEventDropdown.ContentMode = ShowOnlyStartEventsToggle.isOn
                    ? PCGameDebugEventsSelectEventDropdown.EventsDropdownContentMode.OnlyStartEvents
                    : PCGameDebugEventsSelectEventDropdown.EventsDropdownContentMode.AllEvents;
            }
            else
            {
                //refresh data
                SelectEventDropdown.ContentMode = SelectEventDropdown.ContentMode;
            }
        }

        private void ShowHideExtraInfoLabel()
        {
            ExtraInfoLabel.gameObject.SetActive(ShowExtraInfoLabel.isOn);
        }

        /// <summary>
        /// Acts on the selected entry as the current mode defines, matching the labels set in
        /// showHideElements. Trigger forces an event or comment, Skip succeeds the running quest,
        /// and &gt;Start starts a waiting quest.
        /// </summary>
        public void OnTriggerButtonTapped()
        {
            switch (Mode)
            {
                default:
                    return;
                case ConditionsDebugUIMode.Events:
                    var eventInstance = SelectEventDropdown.GetSelectedEvent();
                    // The view is refreshed before activation and not after it, so it shows the
                    // conditions from before forcing. The outcome appears only in the state
                    // description.
                    refreshConditionsView();

                    IReadOnlyDictionary<string, object> variables;
                    // The variables returned by the activation are not used here.
                    if (EventsManager.GetState().TryForceEventActivation(eventInstance, out variables))
                    {
                        ConditionsView.RefreshEventStateDescription("Event activated!");
                    }
                    else
                    {
                        ConditionsView.RefreshEventStateDescription(
                            "Event activation failed - conditions are not fulfilled!");
                    }

                    break;
                case ConditionsDebugUIMode.CurrentQuest:
                    var questInstance = GetSelectedQuestInstance();

                    // Null when nothing is selected or when no active instance runs this quest; in
                    // that case the tap does nothing.
                    if (questInstance != null)
                    {
                        questInstance.SucceedQuest();
                    }

                    break;
                case ConditionsDebugUIMode.AllWaitingQuests:
                    var quest = SelectEventDropdown.GetSelectedQuest();
                    // Promise quests start through the quest manager, tied to the leader of the
                    // first active tribe, and return before the regular start path below.
                    if (quest != null && quest.IsPromiseQuest)
                    {
                        QuestManager.StartPromiseQuestById(quest.GetId(),
                            CitizenManager.GetState().GetActiveTribes()[0].TribeLeader.GetId());
                        return;
                    }

                    if (quest != null)
                    {
                        IReadOnlyDictionary<string, object> startVariables;
                        // The result and variables of the start check are discarded, and
                        // StartQuest(true) runs either way.
                        quest.CheckStartConditions(out startVariables);

                        quest.StartQuest(true);
                    }

                    break;
                case ConditionsDebugUIMode.InGameComments:
                    var comment = SelectEventDropdown.GetSelectedComment();
                    if (comment != null)
                    {
                        LeadersCommentsManager.GetState().DEBUG_ActivateComment(comment.ID);
                    }
                    break;
            }
        }

        public void OnTryFindButtonTapped()
        {
            // An empty list yields null, and then there is nothing to find.
            var eventInstance = SelectEventDropdown.GetSelectedEvent();
            if (eventInstance == null)
                return;

            // Matches derelicts by the selected event's hub ID and focuses on the first one only.
            var result = BuildingManager.GetState().GetAllDerelictsWithEvent(eventInstance.HubAsset.Data.ID);
            if (result.Count == 0)
            {
                Debug.LogWarning("No derelict found with event: [" + eventInstance.HubAsset.Data.ID + "]");
                return;
            }

            GridController.Value.RequestFocusOnStructureInstance(result.First().ProvideStructureInstance, false);
        }

        /// <summary>
        /// Maps the dropdown's selected quest to its running instance. It looks the quest up again
        /// by ID in _QuestsById, then returns the first active instance that references that same
        /// quest object.
        /// </summary>
        private PCQuestInstance GetSelectedQuestInstance()
        {
            var quest = SelectEventDropdown.GetSelectedQuest();
            if (quest == null)
            {
                return null;
            }

            var questInGame = QuestManager.GetState()._QuestsById[quest.GetId()];

            // Null if no active instance uses this quest, e.g. when it finished after the list was
            // built.
            return QuestManager.GetState().ActiveQuestInstances.FirstOrDefault((questInstances) =>
            {
                return questInstances.Quest == questInGame;
            });
        }

        /// <summary>
        /// Clears the conditions view and refills it for the selected entry of the current mode,
        /// passing a null selection through as is. It then updates which controls are visible and
        /// how the buttons are labelled.
        /// </summary>
        private void refreshConditionsView()
        {
            ConditionsView.ResetData();

            switch (Mode)
            {
                case ConditionsDebugUIMode.Events:
                    ConditionsView.RefreshConditionsViewInfo(SelectEventDropdown.GetSelectedEvent());
                    break;

                case ConditionsDebugUIMode.CurrentQuest:
                    ConditionsView.RefreshConditionsViewWithSuccessInfo(GetSelectedQuestInstance());
                    break;

                case ConditionsDebugUIMode.AllWaitingQuests:
                    ConditionsView.RefreshConditionsViewWithStartInfo(SelectEventDropdown.GetSelectedQuest());
                    break;

                case ConditionsDebugUIMode.InGameComments:
                    ConditionsView.RefreshConditionsViewInfo(SelectEventDropdown.GetSelectedComment());
                    break;
            }

            showHideElements();
        }

        public void SelectNextEvent()
        {
            // Steps forward with wraparound; IncrementSelection picks the list that matches the
            // content mode.
            SelectEventDropdown.IncrementSelection(1);
        }

        public void SelectPrevEvent()
        {
            SelectEventDropdown.IncrementSelection(-1);
        }

        public void ClosePanel()
        {
            InputManager.DisableInputContext(gameObject);
            // Unloads the panel's own scene by name after the input context has been released.
            SceneManager.UnloadSceneAsync("PCTestEventsDebugUI");
        }

        private void showHideElements()
        {
            SelectEventDropdown.gameObject.SetActive(true);
            // The start-events toggle and Try Find appear only in Events mode. Prev and the filter
            // appear in every mode except CurrentQuest, whose list ignores the filter.
            ShowOnlyStartEventsToggle.gameObject.SetActive(Mode == ConditionsDebugUIMode.Events);
            PrevButton.gameObject.SetActive(Mode == ConditionsDebugUIMode.Events ||
                                            Mode == ConditionsDebugUIMode.AllWaitingQuests ||
                                            Mode == ConditionsDebugUIMode.InGameComments);
            NextOrRefreshButton.GetComponentInChildren<Text>().text =
                Mode == ConditionsDebugUIMode.Events || Mode == ConditionsDebugUIMode.AllWaitingQuests ||
                Mode == ConditionsDebugUIMode.InGameComments
                    ? "Next"
                    : "Refresh";
            // The labels are Skip for CurrentQuest, Trigger for Events and InGameComments, and
            // >Start for AllWaitingQuests.
            triggerEventButton.GetComponentInChildren<Text>().text =
                Mode == ConditionsDebugUIMode.CurrentQuest ? "Skip"
                : Mode == ConditionsDebugUIMode.Events || Mode == ConditionsDebugUIMode.InGameComments ? "Trigger"
                : ">Start";
            FilterInputField.gameObject.SetActive(!(Mode == ConditionsDebugUIMode.CurrentQuest));
            TryFindButton.gameObject.SetActive(Mode == ConditionsDebugUIMode.Events);
        }
    }
}
