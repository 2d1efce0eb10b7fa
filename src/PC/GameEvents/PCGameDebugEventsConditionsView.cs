/*
 * Drives a debug panel that shows the conditions of one selected game event, current quest,
 * waiting quest or leader comment, and lets the user toggle manual conditions. Each public Refresh
 * method first calls ResetData, then stores the selection and a Mode. It writes an id to
 * EventStateLabel and a coloured per-condition log to ConditionsEventOutput, and spawns one prefab
 * button per listed condition. A click passes the button's index to ButtonClicked, which uses Mode
 * to find the matching condition and flip it between fulfilled and unfulfilled. It then calls
 * refresh, which re-runs the Refresh method for that Mode with the stored selection, so the whole
 * panel, buttons included, is rebuilt.
 */
using PC.Citizens;
using PC.Conditions;
using PC.Quests;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static PC.Quests.PCQuestState;
using System;

namespace PC.GameEvents
{
	public class PCGameDebugEventsConditionsView : MonoBehaviour
	{
		[Inject]
		PCConditionManager ConditionManager;

		[Inject]
		PCGameEventsManager EventsManager;

		/// <summary>
		/// Ids of the current selection; at most one is non-empty at a time, because every Refresh
		/// method starts with ResetData, which empties all three.
		/// </summary>
		string EventId = "";
		string QuestId = "";
		string CommentId = "";

		[SerializeField]
		Button PrefabFullfillConditionButton;

		[SerializeField]
		TMP_Text EventStateLabel;

		[SerializeField]
		TMP_Text ConditionsEventOutput;

		/// <summary>
		/// GameObjects of the spawned fulfil buttons, kept so destroyOldButtons can remove them
		/// before the next rebuild.
		/// </summary>
		List<GameObject> conditionsButtons = new List<GameObject>();
		/// <summary>
		/// Filled only in CurrentQuest mode, in the same order as the buttons, so a button index
		/// picks its condition instance directly.
		/// </summary>
		List<PCQuestConditionInstance> QuestConditionInstances = new List<PCQuestConditionInstance>();
		/// <summary>
		/// Set by each Refresh method and read by refresh and ButtonClicked to route back to the
		/// same kind of selection; ResetData leaves it unchanged.
		/// </summary>
		PCGameDebugEventsController.ConditionsDebugUIMode Mode;

		/// <summary>
		/// Every Refresh method calls this first, so anything they set before it would be wiped;
		/// that is why selection and Mode are assigned only afterwards.
		/// </summary>
		public void ResetData()
		{
			destroyOldButtons();

			SelectedEventInstance = null;
			SelectedCurrentQuestInstance = null;
			SelectedWaitingQuest = null;
			SelectedCommentInstance = null;

			EventId = "";
			QuestId = "";
			CommentId = "";

			EventStateLabel.text = "";

			ConditionsEventOutput.text = "No active element. Select new element and/or refresh";

			QuestConditionInstances.Clear();
		}

		/// <summary>
		/// Each branch passes the stored selection into its Refresh method, which clears the field
		/// via ResetData and then stores the same reference again from its parameter.
		/// </summary>
		void refresh()
		{
			if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.Events)
			{
				RefreshConditionsViewInfo(SelectedEventInstance);
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.CurrentQuest)
			{
				RefreshConditionsViewWithSuccessInfo(SelectedCurrentQuestInstance);
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.AllWaitingQuests)
			{
				RefreshConditionsViewWithStartInfo(SelectedWaitingQuest);
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.InGameComments)
			{
				RefreshConditionsViewInfo(SelectedCommentInstance);
			}
		}

		PCQuestInstance SelectedCurrentQuestInstance;
		public void RefreshConditionsViewWithSuccessInfo(PCQuestInstance selectedQuestInstance)
		{
			ResetData();

			Mode = PCGameDebugEventsController.ConditionsDebugUIMode.CurrentQuest;
			SelectedCurrentQuestInstance = selectedQuestInstance;

			// Runs before the null check, so a null selection still blanks the label and removes
			// the buttons.
			refreshQuestMainInfo(selectedQuestInstance != null ? selectedQuestInstance.Quest : null);
			if (selectedQuestInstance == null)
			{
				ConditionsEventOutput.text = "";
				return;
			}


			var conditions = selectedQuestInstance.Quest.Asset.SuccessConditionDescriptions;
			bool questConditionsAreValid = ConditionManager.CheckConditions(conditions,
				selectedQuestInstance.Quest.Asset.Data.SuccessDependencies, selectedQuestInstance);

			string logTxt = $"Quest SUCCESS dependencies: {selectedQuestInstance.Quest.Asset.Data.SuccessDependencies} = " +
				(questConditionsAreValid ? "TRUE" : "FALSE") + $" " +
				"\n-------\n" +
				"Conditions:\n";


			// Keyed by condition description Id, so two conditions sharing an Id produce one line
			// holding the later one, while both still get a button and a list entry.
			Dictionary<string, string> conditionsDetails = new Dictionary<string, string>();
			int i = 0;
			foreach (var condition in selectedQuestInstance.SuccessConditions.ToList())
			{
				// Added in the same iteration as button i, keeping QuestConditionInstances[i] and
				// button i paired.
				QuestConditionInstances.Add(condition);
				bool conditionResult = condition.IsFulfilled();
				Color logColor = LogColorDependsOnCheckConditionValue(conditionResult);

				// Built in two steps: first the coloured result, such as a green True, then
				// ":[Type] " and the instance's own log are appended to it.
				conditionsDetails[condition.ConditionDescription.Id] = conditionResult.ToString().AddColor(logColor);

				conditionsDetails[condition.ConditionDescription.Id] =
					$"{conditionsDetails[condition.ConditionDescription.Id]}:[{condition.ConditionDescription.ConditionType}] {condition.GetLog()}";

				addButtonWithIndex(i, condition.ConditionDescription.Condition.AutofillMode);
				++i;
			}

			logTxt = displayCollectedInfo(conditionsDetails, logTxt);
			ConditionsEventOutput.text = logTxt;
		}

		PCQuest SelectedWaitingQuest;
		public void RefreshConditionsViewWithStartInfo(PCQuest selectedQuest)
		{
			ResetData();

			Mode = PCGameDebugEventsController.ConditionsDebugUIMode.AllWaitingQuests;
			SelectedWaitingQuest = selectedQuest;

			refreshQuestMainInfo(selectedQuest);
			if (selectedQuest == null)
			{
				ConditionsEventOutput.text = "";
				return;
			}

			// The results are looked up by description Id in displayConditionsList.
			bool questConditionsAreValid = selectedQuest.CheckStartConditions(out var questCheckResults);

			string logTxt = $"Quest STARTING dependencies: {selectedQuest.Asset.Data.StartingDependencies} = " +
				(questConditionsAreValid ? "TRUE" : "FALSE") + $" " +
				"\n-------\n" +
				"Conditions:\n";

			logTxt = displayConditionsList( logTxt, questCheckResults, selectedQuest.Asset.StartingConditionDescriptions,
				selectedQuest, questConditionsAreValid );

			logTxt += "\n" + EConditionContext.DebugString(selectedQuest);
			ConditionsEventOutput.text = logTxt;
		}

		PCCitizenLeaderCommentInstance SelectedCommentInstance;
		public void RefreshConditionsViewInfo(PCCitizenLeaderCommentInstance selectedCommentInstance)
		{
			ResetData();
			SelectedCommentInstance = selectedCommentInstance;
			Mode = PCGameDebugEventsController.ConditionsDebugUIMode.InGameComments;

			if (selectedCommentInstance == null)
			{
				ConditionsEventOutput.text = "";
				return;
			}
			CommentId = SelectedCommentInstance.GetContextId();
			EventStateLabel.text = CommentId;

			// The check runs before GetLastCheckResults is read for the list below.
			bool conditionsAreValid = selectedCommentInstance.CheckConditionsAndSetContext();

			string logTxt = $"Dependencies: {selectedCommentInstance.CommentAsset.Data.Dependencies} = " +
				(conditionsAreValid ? "TRUE" : "FALSE")
				+ " \n";

			logTxt += "-------\n" +
				"Conditions:\n";

			destroyOldButtons();

			logTxt = displayConditionsList(logTxt, selectedCommentInstance.GetLastCheckResults(), 
				selectedCommentInstance.CommentAsset.ConditionDescriptionsReadOnly, selectedCommentInstance,
				conditionsAreValid);
			logTxt += "\n" + EConditionContext.DebugString(selectedCommentInstance);
			ConditionsEventOutput.text = logTxt;
		}

		PCGameEventInstance SelectedEventInstance;
		public void RefreshConditionsViewInfo(PCGameEventInstance selectedEventInstance)
		{
			ResetData();
			SelectedEventInstance = selectedEventInstance;
			Mode = PCGameDebugEventsController.ConditionsDebugUIMode.Events;

			if (selectedEventInstance == null)
			{
				ConditionsEventOutput.text = "";
				return;
			}
			EventId = SelectedEventInstance.GetContextId();

			bool conditionsAreValid = false;

			// The event counts as available if any selection controller in the manager's state
			// reports its id; with no controllers it stays false.
			foreach (var selectionController in EventsManager.GetState().EventsSelectionControllers)
			{
				if (selectionController.IsEventWithIdAvailable(EventId))
				{
					conditionsAreValid = true;
					break;
				}
			}

			string statusTxt = "";

			// The availability tag and the return-in-ticks count appear only for starting events;
			// other events show just the id.
			if (selectedEventInstance.HubAsset.Data.StartingEvent)
			{
				statusTxt += (conditionsAreValid ? "[AVAILABLE] " : " [not available] ") +
					"\nreturn in ticks: " + SelectedEventInstance.ReturnInTicksCount;
			}
			EventStateLabel.text = $"{EventId}{statusTxt}";

			// conditionsAreValid is reused: the availability value above only fed the label, and
			// from here it holds the event's own starting-condition result, which drives the
			// header and the detail format.
			conditionsAreValid = selectedEventInstance.CheckEventStartingConditions(out var eventCheckResults, false, false, false);

			string logTxt = $"Dependencies: {selectedEventInstance.HubAsset.Data.Dependencies} = " +
				(conditionsAreValid ? "TRUE" : "FALSE")
				+ " \n";

			logTxt += "-------\n" +
				"Conditions:\n";

			destroyOldButtons();

			logTxt = displayConditionsList(logTxt, eventCheckResults, selectedEventInstance.HubAsset.ConditionDescriptionsReadOnly, selectedEventInstance,
				conditionsAreValid
				);
			logTxt += "\n" + EConditionContext.DebugString(selectedEventInstance);
			ConditionsEventOutput.text = logTxt;
		}

		/// <summary>
		/// Builds one line per condition that appears in the results, in description order. A
		/// button's index is its description's position, as the ElementAt(buttonNo) lookup in
		/// ButtonClicked expects.
		/// With null results the whole log, header included, becomes "No conditions".
		/// </summary>
		private string displayConditionsList(string log, IReadOnlyDictionary<string, object> conditionsResultsValues, IReadOnlyCollection<PCConditionDescription> descriptions, IConditionContext context,
			bool conditionsFullfilled)
		{
			// Seeded from the results, so each line's key comes from the results dictionary;
			// descriptions only extend entries already present, and a result with no matching
			// description keeps just its coloured value.
			Dictionary<string, string> conditionDetailsText = new Dictionary<string, string>();
			if (conditionsResultsValues != null)
			{
				foreach (var resultValue in conditionsResultsValues)
				{
					Color logColor = LogColorDependsOnCheckConditionValue(resultValue.Value);

					conditionDetailsText.Add(resultValue.Key, resultValue.Value.ToString().AddColor(logColor));
				}

				// With descriptions A, B, C and results for A and C only, buttons get indexes 0
				// and 2 and none is made for B.
				int i = 0;
				foreach (var description in descriptions)
				{
					if (conditionDetailsText.ContainsKey(description.Id))
					{
						string tags = $":[{description.Target} {description.TargetId} {description.Condition.ConditionType}] ";
						// When the overall check passed, each description writes its own log for
						// the context; otherwise its raw operands and operator are shown, with an
						// empty right side when ValuesAfterOperator is null.
						string details = conditionsFullfilled
							? description.GetLog(context)
							: string.Join(" ", description.ValuesBeforeOperator) + 
								" " + PCCondition.ToString(description.Operator) + " " + (description.ValuesAfterOperator != null ? string.Join(" ", description.ValuesAfterOperator) : "");

						// Appends tags and details to the coloured value, giving a line such as a
						// green True followed by ":[Target Id Type] ".
						conditionDetailsText[description.Id] = conditionDetailsText[description.Id] + tags + details;
						addButtonWithIndex(i, description.Condition.AutofillMode);
					}
					++i;
				}
				log = displayCollectedInfo(conditionDetailsText, log);
			}
			else
			{
				log = "No conditions";
			}

			return log;
		}

		void refreshQuestMainInfo(PCQuest questInstance)
		{
			QuestId = (questInstance != null) ? questInstance.GetId() : "";
			EventStateLabel.text = $"{QuestId}";
			destroyOldButtons();
		}

		/// <summary>
		/// Unity's Destroy removes the objects at the end of the frame; clearing the list at once
		/// keeps the next rebuild from destroying them twice.
		/// </summary>
		void destroyOldButtons()
		{
			foreach (var button in conditionsButtons)
			{
				Destroy(button);
			}
			conditionsButtons.Clear();
		}

		/// <summary>
		/// Appends one "key value" line per entry after the header text.
		/// </summary>
		string displayCollectedInfo(Dictionary<string, string> conditionsDetails, string logTxt)
		{
			foreach (var text in conditionsDetails)
			{
				logTxt = logTxt + text.Key + " " + text.Value + "\n";
			}
			return logTxt;
		}

		void addButtonWithIndex(int index, PCCondition.ConditionAutofillModeType autofillmode)
		{
			Button buttonFullfillCondition = GameObject.Instantiate(PrefabFullfillConditionButton.gameObject).GetComponent<Button>();
			// worldPositionStays false keeps the prefab's local placement relative to this panel.
			buttonFullfillCondition.gameObject.transform.SetParent(transform, false);
			buttonFullfillCondition.transform.localScale = new Vector3(1, 1, 1);
			// Shifts the button down from where it landed by 9 plus 14 per index: index 0 moves 9
			// down and index 2 moves 37 down.
			buttonFullfillCondition.gameObject.transform.position = new Vector3(buttonFullfillCondition.gameObject.transform.position.x,
				-9 + buttonFullfillCondition.gameObject.transform.position.y - index * 14,
				buttonFullfillCondition.gameObject.transform.position.z);

			// OverridenAuto conditions still get a button, left inactive, so indexes and the
			// destroy list stay consistent.
			buttonFullfillCondition.gameObject.SetActive(autofillmode != PCCondition.ConditionAutofillModeType.OverridenAuto);
			// The lambda captures the index parameter, so each button reports its own position.
			buttonFullfillCondition.onClick.AddListener( () => ButtonClicked(index) );

			conditionsButtons.Add(buttonFullfillCondition.gameObject);
		}

		/// <summary>
		/// Matches on text, so any value whose ToString gives "True" or "False" turns green or red;
		/// every other value stays yellow.
		/// </summary>
		Color LogColorDependsOnCheckConditionValue(System.Object conditionCheckValue)
		{
			//String otherwise
			Color logColor = Color.yellow;
			if (conditionCheckValue.ToString() == true.ToString())
			{
				logColor = Color.green;
			}
			if (conditionCheckValue.ToString() == false.ToString())
			{
				logColor = Color.red;
			}
			return logColor;
		}

		/// <summary>
		/// Overwrites the label; outside Events mode EventId is empty, so the text starts with a
		/// newline.
		/// </summary>
		public void RefreshEventStateDescription(string extraDescription)
		{
			EventStateLabel.text = $"{EventId}\n{extraDescription}";
		}

		/// <summary>
		/// buttonNo indexes QuestConditionInstances in CurrentQuest mode and the description
		/// collections in the other modes, matching how the buttons were numbered.
		/// </summary>
		void ButtonClicked(int buttonNo)
		{
			if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.CurrentQuest)
			{
				var questConditionInstance = QuestConditionInstances[buttonNo];
				// Only Manual and JustManualLog conditions are toggled; any other mode leaves the
				// condition alone, but the panel is still refreshed.
				if (questConditionInstance.ConditionDescription.Condition.AutofillMode == PCCondition.ConditionAutofillModeType.Manual ||
					questConditionInstance.ConditionDescription.Condition.AutofillMode == PCCondition.ConditionAutofillModeType.JustManualLog)
				{
					if (questConditionInstance.IsFulfilled())
					{
						QuestConditionInstances[buttonNo].TryUnfullfill();
					}
					else
					{
						QuestConditionInstances[buttonNo].TryFullfill();
					}
				}
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.Events)
			{
				tryFullfillOrUnfullfilCondition(
					SelectedEventInstance.HubAsset.ConditionDescriptionsReadOnly.ElementAt(buttonNo), SelectedEventInstance);
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.AllWaitingQuests)
			{
				tryFullfillOrUnfullfilCondition(
					SelectedWaitingQuest.StartingConditions.ElementAt(buttonNo), SelectedWaitingQuest);
			}
			else if (Mode == PCGameDebugEventsController.ConditionsDebugUIMode.InGameComments)
			{
				tryFullfillOrUnfullfilCondition(
					SelectedCommentInstance.CommentAsset.ConditionDescriptionsReadOnly.ElementAt(buttonNo), SelectedCommentInstance);
			}
			
			// Rebuilding destroys every button, including the one just clicked, and creates new
			// ones from the updated state.
			refresh();
		}

		void tryFullfillOrUnfullfilCondition(PCConditionDescription condDescription, IConditionContext context)
		{
			// For events the starting conditions are checked again first, with the last flag true
			// unlike the display check; the results are discarded.
			if (context is PCGameEventInstance eventInstance)
			{
				eventInstance.CheckEventStartingConditions(out var checkResults, false, false, true);
			}

			if (condDescription.Condition.AutofillMode ==  PCCondition.ConditionAutofillModeType.Manual ||
				condDescription.Condition.AutofillMode == PCCondition.ConditionAutofillModeType.JustManualLog)
			{
				// Acts as a toggle: a condition that currently checks true is unfulfilled,
				// otherwise it is fulfilled.
				if (condDescription.Condition.TryToCheckCondition(condDescription, context))
				{
					condDescription.Condition.TryUnfullfillCondition(condDescription, context);
				}
				else
				{
					condDescription.Condition.TryFullfillCondition(condDescription, context);
				}
			}
		}
	}
}
