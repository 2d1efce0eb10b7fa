/*
 * Fills a Unity Dropdown with one kind of debug entry, chosen by the content mode: event hubs, all
 * known quests, running quests or leader comments. Setting ContentMode rebuilds three backing
 * lists, of which the mode fills at most one. Options are appended in list order, so a dropdown
 * index maps straight into the filled list. The getters and IncrementSelection read Dropdown.value
 * against those lists. FilterText narrows every mode except current quests to entries whose text
 * contains it, ignoring case.
 */
using PC.Citizens;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.Quests;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace PC.GameEvents
{
    public class PCGameDebugEventsSelectEventDropdown : MonoBehaviour
    {
        [Inject] private PCGameEventsManager EventsManager;
        [Inject] private PCQuestManager QuestManager;
        [Inject] private PCCitizenLeadersCommentsManager LeadersCommentsManager;
        [Inject] private PCBuildingManager BuildingManager;

        public enum EventsDropdownContentMode
        {
            NotSet,
            AllEvents,
            OnlyStartEvents,
            WaitingQuests,
            CurrentQuests,
            InGameComments
        }

        /// <summary>
        /// A public field, so writing it directly skips the rebuild that the ContentMode setter
        /// performs.
        /// </summary>
        public EventsDropdownContentMode _contentMode = EventsDropdownContentMode.AllEvents;

        public EventsDropdownContentMode ContentMode
        {
            get => _contentMode;
            // Rebuilds on every assignment, even of the same value, and callers rely on this as a
            // refresh.
            set
            {
                _contentMode = value;
                refreshContent();
            }
        }

        public string FilterText = "";

        /// <summary>
        /// These lists stay null until the first rebuild, which Awake runs, and the getters below
        /// read them without a null check.
        /// </summary>
        private List<PCDataHubsTuple> DataHubsList;
        private List<PCQuest> DataQuestsList;
        private List<PCCitizenLeaderCommentInstance> DataInGameCommentsList;

        private Dropdown Dropdown;

        private void Awake()
        {
            Dropdown = transform.GetComponent<Dropdown>();
            refreshContent();
        }

        private void refreshContent()
        {
            refreshData();
            // Options are appended hubs first, then quests, then comments. Because only one list
            // is filled, indices line up with that list.
            Dropdown.options.Clear();

            foreach (var hub in DataHubsList)
            {
                Dropdown.options.Add(new Dropdown.OptionData()
                    { text = TitleForHub(hub) });
            }

            foreach (var quest in DataQuestsList)
            {
                Dropdown.options.Add(new Dropdown.OptionData()
                    { text = TitleForQuest(quest) });
            }

            foreach (var comment in DataInGameCommentsList)
            {
                Dropdown.options.Add(new Dropdown.OptionData()
                    { text = TitleForComment(comment) });
            }

            // Each rebuild resets the selection to the first option, so a previously chosen entry
            // is not kept.
            Dropdown.value = 0;
            Dropdown.RefreshShownValue();
        }

        private string TitleForHub(PCDataHubsTuple hub)
        {
            // The title is the hub ID, then settings details, then " : " and the translated
            // header. The event filters match against this whole string.
            return hub.ID  + PCGameEventInstance.SettingsDetailsDescription(hub, BuildingManager) + " : " +
                   hub.EventHeaderLocalizationKey.GetTranslationFromId();
        }

        private string TitleForQuest(PCQuest quest)
        {
            return $"[{quest.State}] {quest.GetId()} : {quest.Asset.Data.NameKey.GetTranslationFromId()}";
        }

        private string TitleForComment(PCCitizenLeaderCommentInstance comment)
        {
            var availableComments = LeadersCommentsManager.GetState().AvailableComments;
            var availableIntervalComments = LeadersCommentsManager.GetState().AvailableIntervalCommentsList;
            // Prefixes "[available] " when the comment is in either available list. The comments
            // filter runs on this title, so typing "available" keeps only those comments.
            return ((availableComments.Contains(comment) || availableIntervalComments.Contains(comment)) ? "[available] " : "") + comment.CommentToDebugString();
        }


        /// <summary>
        /// An entry passes when no filter is set or when txt contains FilterText ignoring case; for
        /// example, the filter "ab" keeps "xABy".
        /// </summary>
        private bool IsPresentForCurrentFilters(string txt)
        {
            var haveFilters = txt.IndexOf(FilterText, System.StringComparison.OrdinalIgnoreCase) >= 0;
            if (!FilterText.IsNullOrEmpty() && !haveFilters)
            {
                return false;
            }

            return true;
        }


        public void refreshData()
        {
            DataHubsList = new List<PCDataHubsTuple>();
            DataQuestsList = new List<PCQuest>();
            DataInGameCommentsList = new List<PCCitizenLeaderCommentInstance>();

            if (_contentMode == EventsDropdownContentMode.WaitingQuests)
            {
                // Waiting quests are filtered on the quest ID alone, not on the displayed title
                // with its state and name.
                foreach (var quest in QuestManager.GetState().Quests)
                {
                    if (IsPresentForCurrentFilters(quest.GetId()))
                    {
                        DataQuestsList.Add(quest);
                    }
                }
            }

            if (_contentMode == EventsDropdownContentMode.CurrentQuests)
            {
                // Current quests take one entry per active instance and ignore FilterText. The
                // list is replaced rather than filled.
                DataQuestsList = QuestManager.GetState().ActiveQuestInstances.Select(questInstance => { return questInstance.Quest; }).ToList();
            }

            if (_contentMode == EventsDropdownContentMode.InGameComments)
            {
                foreach (var comment in LeadersCommentsManager.GetState().AllComments)
                {
                    if (IsPresentForCurrentFilters(TitleForComment(comment)))
                    {
                        DataInGameCommentsList.Add(comment);
                    }
                }
            }

            else if (_contentMode == EventsDropdownContentMode.OnlyStartEvents ||
                     _contentMode == EventsDropdownContentMode.AllEvents)
            {
                // Skips hubs that have no live event instance or whose instance lacks HubAsset
                // data. OnlyStartEvents also drops hubs that are not marked as starting events.
                foreach (var hub in EventsManager.HubAssetSet.Data.dataArray)
                {
                    var eventInstance = EventsManager.GetState().GetEventByID(hub.ID);
                    if (eventInstance != null && eventInstance.HubAsset != null &&
                        eventInstance.HubAsset.Data != null)
                    {
                        if (eventInstance.HubAsset.Data.StartingEvent ||
                            _contentMode == EventsDropdownContentMode.AllEvents)
                        {
                            if (IsPresentForCurrentFilters(TitleForHub(hub)))
                            {
                                DataHubsList.Add(hub);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the index falls past the hub list, as in non-event modes where that
        /// list is empty. Otherwise it resolves the live instance by hub ID.
        /// </summary>
        public PCGameEventInstance GetSelectedEvent()
        {
            PCGameEventInstance eventInstance = null;
            if (DataHubsList.Count > Dropdown.value)
            {
                string hubID = DataHubsList[Dropdown.value].ID;
                eventInstance = EventsManager.GetState().GetEventByID(hubID);
            }

            return eventInstance;
        }

        public PCQuest GetSelectedQuest()
        {
            PCQuest questInstance = null;
            // Null when the index falls past the quest list, for example when the list is empty.
            if (DataQuestsList.Count > Dropdown.value)
            {
                questInstance = DataQuestsList[Dropdown.value];
            }

            return questInstance;
        }

        public PCCitizenLeaderCommentInstance GetSelectedComment()
        {
            PCCitizenLeaderCommentInstance comment = null;
            if (DataInGameCommentsList.Count > Dropdown.value)
            {
                comment = DataInGameCommentsList[Dropdown.value];
            }

            return comment;
        }

        /// <summary>
        /// Moves the selection by step, wrapping over the list the mode fills. With 5 entries, -1
        /// from index 0 goes to 4 and +1 from index 4 goes to 0. The hub count is used for the
        /// event modes and NotSet.
        /// </summary>
        public void IncrementSelection(int step)
        {
            var listCount = DataHubsList.Count;

            if (_contentMode == EventsDropdownContentMode.WaitingQuests ||
                _contentMode == EventsDropdownContentMode.CurrentQuests)
            {
                listCount = DataQuestsList.Count;
            }
            else if (_contentMode == EventsDropdownContentMode.InGameComments)
            {
                listCount = DataInGameCommentsList.Count;
            }

            var newValue = Dropdown.value + step;

            if (newValue < 0)
            {
                newValue = listCount - 1;
            }
            else if (newValue >= listCount)
            {
                newValue = 0;
            }

            Dropdown.value = newValue;
            Dropdown.RefreshShownValue();
        }
    }
}
