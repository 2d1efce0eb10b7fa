/*
 * Tests of the events debug panel in its modes: events, waiting quests, current quests and in-game
 * comments. Each mode opens its own scene. The tests drive the panel through console clicks,
 * toggles and typing, and read the dropdown options and TMP texts. Condition state is shown as
 * coloured True/False lines, and the dependency expressions are evaluated over those results.
 * Effects outside the panel are checked through the captured log and through state resolved from
 * the host: quest state, camera focus and event timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Conditions;
using PC.Quests;
using PC.TerrainGrid;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EventsDebugUITests : IDisposable
    {
        private const string Panel = "Canvas/EventsPanel/";
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Not readonly: each test creates its run through Open with the mode it needs.
        /// </summary>
        private SceneRun run;

        public EventsDebugUITests() => Application.logMessageReceived += Record;

        public void Dispose() => Application.logMessageReceived -= Record;

        private void Record(string message, string stackTrace, LogType type) => log.Add(message);

        /// <summary>
        /// The part after the colon selects the panel's content mode for the new scene.
        /// </summary>
        private void Open(string mode) => run = new SceneRun("EventsDebugUI:" + mode);

        private string Text(string name) => run.Host.Find(Panel + name).GetComponent<TMP_Text>().text;
        private string Output => Text("Conditions/Output");
        private string[] Options => run.Host.Find(Panel + "Dropdown").GetComponent<Dropdown>().options.Select(o => o.text).ToArray();
        private PCQuestManagerState Quests => (PCQuestManagerState)run.Host.Resolve("PCQuestManager.State");
        /// <summary>
        /// Returns whatever the click printed to the host output.
        /// </summary>
        private string Click(string button) => run.Run($"click {Panel}{button}");

        [Fact]
        public void EventsAreListedAndAManualConditionLetsTheEventBeTriggeredAndTheDerelictFound()
        {
            Open("Events");
            Assert.Equal(new[] { "ev_fire [start] : A fire breaks out", "ev_trader [start] [mini] : A trader arrives", "ev_ruins [derelicts: 1] : Ruins of the old mill" }, Options);
            // The citizens condition "crowd" holds at start while the manual "watch" does not, so
            // the AND is false and Trigger fails.
            Assert.Contains("Dependencies: crowd AND watch = FALSE", Output);
            Assert.Contains("crowd <color=#00FF00>True</color>:[Tribe  Citizens] Settlers >= 1", Output);
            Click("Trigger");
            Assert.EndsWith("Event activation failed - conditions are not fulfilled!", Text("Conditions/State"));

            // Second condition button (#1) is watch; clicking it fulfils the manual condition,
            // making the dependencies true.
            Click("Conditions/ConditionButton(Clone)#1");
            Assert.Contains("Dependencies: crowd AND watch = TRUE", Output);
            Assert.Contains("watch <color=#00FF00>True</color>:[  Manual] fulfilled by hand: True", Output);
            Click("Trigger");
            Assert.EndsWith("Event activated!", Text("Conditions/State"));
            Assert.Contains("Event [ev_fire] activated: A fire breaks out", log);

            // ev_fire has no derelict; Prev wraps from the first event to ev_ruins, which has one,
            // and TryFind moves the camera focus to it.
            Click("TryFind");
            Assert.Contains("No derelict found with event: [ev_fire]", log);
            Click("Prev");
            Click("TryFind");
            Assert.Equal("(4, 7)", run.Host.Find("TerrainGrid").GetComponent<PCTerrainGridController>().CameraFocus.ToString());

            run.Run($"toggle {Panel}ShowExtraInfo on");
            Assert.Matches(@"^current tick: \d+ \nRegular Events: next loop in \d+ \+ random\(5,10\)\nMini Events: next loop in \d+ \+ random\(0,5\)\n", Text("ExtraInfo"));
        }

        [Fact]
        public void WaitingQuestsAreListedAndStartedAPromiseOneForTheFirstTribesLeader()
        {
            Open("AllWaitingQuests");
            Assert.Equal(new[] { "[Active] q_walls : Raise the walls", "[Waiting] q_oath : The leader's oath", "[Waiting] q_feast : Hold a feast" }, Options);
            Assert.Contains("Quest STARTING dependencies: crowd = TRUE", Output);
            // Each Trigger starts the selected waiting quest. Only q_oath gets a promise to the
            // first tribe's leader; q_feast's stays null.
            Click("Next");
            Assert.Contains("Quest STARTING dependencies: asked = FALSE", Output);
            Click("Trigger");
            Click("Next");
            Click("Trigger");
            Assert.Equal(new[] { "Settlers_1", null }, Quests.ActiveQuestInstances.Skip(1).Select(q => q.PromisedToLeaderId));
            Assert.Equal(new[] { "q_walls", "q_oath", "q_feast" }, Quests.ActiveQuestInstances.Select(q => q.Quest.GetId()));
            // The filter ignores case, so "Q_O" matches q_oath, which now shows as Active.
            run.Run($"type {Panel}Filter Q_O");
            Assert.Equal(new[] { "[Active] q_oath : The leader's oath" }, Options);
        }

        [Fact]
        public void CurrentQuestsSuccessConditionsToggleAndSkipSucceedsTheQuest()
        {
            Open("CurrentQuest");
            Assert.Equal(new[] { "[Active] q_walls : Raise the walls" }, Options);
            Assert.Contains("Quest SUCCESS dependencies: built AND logged = FALSE", Output);
            Assert.Contains("many <color=#FF0000>False</color>:[Citizens] 4 citizens >= 5", Output);
            // the OverridenAuto condition's button is hidden
            Assert.Equal(2, run.Run("show").Split("ConditionButton(Clone)").Length - 1);
            // Toggles the two visible success conditions, making built AND logged true.
            Click("Conditions/ConditionButton(Clone)");
            Click("Conditions/ConditionButton(Clone)#1");
            Assert.Contains("Quest SUCCESS dependencies: built AND logged = TRUE", Output);

            // In current-quest mode Trigger succeeds the quest, so it leaves the active list and
            // is marked Completed.
            Click("Trigger");
            Assert.Contains("Quest [q_walls] succeeded", log);
            Assert.Empty(Quests.ActiveQuestInstances);
            Assert.Equal(PCQuestState.Completed, Quests.Quests[0].State);
            // With no active quest left, the current-quests view has no options.
            run.Run("set PCGameDebugEventsSelectEventDropdown.ContentMode CurrentQuests");
            Assert.Empty(Options);
        }

        [Fact]
        public void CommentsAreListedAndATriggeredOneIsQueuedThenShown()
        {
            Open("InGameComments");
            Assert.Equal(new[] { "[available] c_welcome : Welcome home, everyone.", "c_cold [interval] : The nights grow cold.", "[available] c_hum [snippet] : Hmm..." }, Options);
            Assert.Contains("Dependencies: crowd = TRUE", Output);
            // Next selects c_cold and Trigger queues it rather than showing it at once; the queue
            // line ends with its 20-tick wait.
            Click("Next");
            Click("Trigger");
            run.Run($"toggle {Panel}ShowExtraInfo on");
            Assert.Contains("all: 3, available: 2, available interval: 0", Text("ExtraInfo"));
            Assert.Contains("QueuedComments: \nc_cold [interval] : The nights grow cold.\n| 20", Text("ExtraInfo"));
            // it waits until the welcome comment has been shown for 20 ticks
            run.Run("frame 130");
            Assert.Contains("Leader comment: c_cold [interval] : The nights grow cold.", log);
            Assert.Matches(@"QueuedComments: \n\| \d+\n", Text("ExtraInfo"));
            Assert.EndsWith("LAST SHOWN: c_cold [interval] : The nights grow cold.", Text("ExtraInfo"));
        }

        /// <summary>
        /// Minimal condition context: an empty variable dictionary and a fixed id.
        /// </summary>
        private class Context : IConditionContext
        {
            public Dictionary<string, object> ContextVariables { get; } = new Dictionary<string, object>();
            public string GetContextId() => "test";
        }

        [Theory]
        [InlineData("a AND NOT b", true)]
        [InlineData("(a OR b) AND NOT ab", false)]
        [InlineData("b OR (ab AND a)", true)]
        public void DependenciesAreEvaluatedOverTheConditionsResults(string dependencies, bool expected)
        {
            Open("Events");
            var manual = (PCCondition)run.Host.Resolve("ConditionManual");
            var context = new Context();
            var descriptions = new[] { "a", "b", "ab" }.Select(id => new PCConditionDescription { Id = id, Condition = manual }).ToList();
            // Fulfils a and ab, leaving b unfulfilled, so results are true, false, true. Traced:
            // "a AND NOT b" is true AND true = true. "(a OR b) AND NOT ab" is true AND false =
            // false. "b OR (ab AND a)" is false OR true = true.
            manual.TryFullfillCondition(descriptions[0], context);
            manual.TryFullfillCondition(descriptions[2], context);
            var conditions = (PCConditionManager)run.Host.Resolve("PCGameInstaller.ConditionManager");
            Assert.Equal(expected, conditions.CheckConditions(descriptions, dependencies, context, out var results));
            Assert.Equal(new object[] { true, false, true }, results.Values);
        }

        [Fact]
        public void OnlyManualConditionsAreToggledByHand()
        {
            Open("Events");
            // Clicking the manual watch button twice returns it to False. Clicking crowd, a
            // citizens condition, leaves it True.
            Click("Conditions/ConditionButton(Clone)#1");
            Click("Conditions/ConditionButton(Clone)#1");
            Assert.Contains("watch <color=#FF0000>False</color>", Output);
            Click("Conditions/ConditionButton(Clone)");
            Assert.Contains("crowd <color=#00FF00>True</color>", Output);
            var citizens = (PCCondition)run.Host.Resolve("ConditionCitizens");
            var context = new Context();
            // A non-manual condition cannot be fulfilled by hand and writes nothing into the
            // context.
            Assert.False(citizens.TryFullfillCondition(new PCConditionDescription { Id = "c", Condition = citizens }, context));
            Assert.Empty(context.ContextVariables);
        }

        [Fact]
        public void NextAndPrevWrapAroundTheList()
        {
            Open("Events");
            // Prev from the first of the three events wraps to the last, and Next from there wraps
            // back to the first.
            Click("Prev");
            Assert.StartsWith("ev_ruins", Text("Conditions/State"));
            Click("Next");
            Assert.StartsWith("ev_fire", Text("Conditions/State"));
            // With only start events the list is fire and trader, so two Nexts come back to fire.
            run.Run($"toggle {Panel}OnlyStartEvents on");
            Click("Next");
            Click("Next");
            Assert.StartsWith("ev_fire", Text("Conditions/State"));
        }

        [Fact]
        public void FilterIgnoresCaseOnlyStartEventsAreKeptAndNoMatchLeavesEmptyViews()
        {
            Open("Events");
            run.Run($"type {Panel}Filter TRADER");
            Assert.Equal(new[] { "ev_trader [start] [mini] : A trader arrives" }, Options);
            // ev_ruins matches the filter but is not a start event, so it is dropped once the
            // toggle is on.
            run.Run($"type {Panel}Filter ruins", $"toggle {Panel}OnlyStartEvents on");
            Assert.Empty(Options);
            // When nothing matches, the state and output texts are emptied rather than left
            // showing the last selection.
            run.Run($"type {Panel}Filter nothing", $"toggle {Panel}OnlyStartEvents off");
            Assert.Empty(Options);
            Assert.Equal("", Text("Conditions/State"));
            Assert.Equal("", Output);
        }

        [Fact]
        public void SelectionControllerActivatesAnAvailableStartingEventAfterItsLoop()
        {
            Open("Events");
            // Fulfils watch so ev_fire becomes available to the regular loop.
            Click("Conditions/ConditionButton(Clone)#1");
            // reroll 30 ticks, a delay of 5 to 10, then one check a tick
            run.Run("frame 270");
            Assert.Contains("Event [ev_fire] activated: A fire breaks out", log);
            var events = (PC.GameEvents.PCGameEventsManagerState)run.Host.Resolve("PCGameEventsManager.State");
            // After activating, the event's return counter lies in 50 to 99 ticks and the check
            // loop is off again.
            Assert.InRange(events.GetEventByID("ev_fire").ReturnInTicksCount, 50, 99);
            Assert.False(events.EventsSelectionControllers[0].CheckLoopActive);
        }
    }
}
