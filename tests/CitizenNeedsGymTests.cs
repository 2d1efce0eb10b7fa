/*
 * Tests of the citizen-needs scene: how a citizen picks an activity and fulfilment from its needs,
 * and how the chosen fulfilment changes those needs. Each test starts a fresh scene, and the
 * citizen and its choose-activity command are looked up from the host by path. Fulfilments are
 * turned on by setting the bool in their tuple, either through a host "set" command or directly.
 * Results are read from the need values and from the log lines the command writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Citizens.Needs;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CitizenNeedsGymTests : IDisposable
    {
        /// <summary>
        /// Host path of the choose-activity command, used both to resolve it and to build the "set"
        /// and "call" console commands.
        /// </summary>
        private const string CommandPath = "PCCitizenNeedsGymManager.Citizen.NeedManager.ChooseActivityCommand";
        /// <summary>
        /// Prefix of the log lines the choice method writes; tests append "Failed" or "Completed
        /// [activity][fulfilment]" to it.
        /// </summary>
        private const string Choice = "PCCitizenNeedsGymChooseActivityCommand.ChooseActivityAndFulfilment: ";
        private readonly List<string> log = new List<string>();
        private readonly SceneRun run;

        /// <summary>
        /// Subscribes before the scene starts, so log lines written during startup (such as the
        /// first failed choice) are captured too.
        /// </summary>
        public CitizenNeedsGymTests()
        {
            Application.logMessageReceived += Record;
            run = new SceneRun("CitizenNeedsGym");
        }

        /// <summary>
        /// The log event is static; without unsubscribing, each finished test's handler would stay
        /// attached and keep recording.
        /// </summary>
        public void Dispose() => Application.logMessageReceived -= Record;

        private void Record(string message, string stackTrace, LogType type) => log.Add(message);

        /// <summary>
        /// Resolved again on every access, so it always reflects the current scene run.
        /// </summary>
        private PCCitizen Citizen => (PCCitizen)run.Host.Resolve("PCCitizenNeedsGymManager.Citizen");
        private PCCitizenNeedsGymChooseActivityCommand Command => (PCCitizenNeedsGymChooseActivityCommand)run.Host.Resolve(CommandPath);

        /// <summary>
        /// Returns NaN rather than throwing when the citizen lacks the need.
        /// </summary>
        private float Need(string id) => Citizen.NeedManager.TryGetNeedInstanceByID(id, out var need) ? need.Value : float.NaN;

        /// <summary>
        /// Searches every activity's list for the one fulfilment with this ID and sets its flag;
        /// Single throws if the ID matches none or more than one.
        /// </summary>
        private void Flag(string fulfilment, bool on = true) =>
            Command.FulfilmentsByActivity.Values.SelectMany(list => list).Single(f => f.Item1.ID == fulfilment).Item2 = on;

        [Fact]
        public void StartFailsTheChoiceThenAFlaggedFulfilmentIsExecutedWithTheTribesChanges()
        {
            // At startup the default tribe holds exactly this one citizen, and the needs are 30,
            // 40 and 70.
            var tribe = ((PCCitizenManager)run.Host.Resolve("PCCitizenNeedsGymManager.CitizenManager")).GetDefaultTribe();
            Assert.Same(Citizen, Assert.Single(tribe.Citizens));
            Assert.Same(tribe, Citizen.Tribe);
            Assert.Equal(new[] { 30f, 40f, 70f }, Citizen.NeedManager.Needs.Select(n => n.Value));
            // Nothing is flagged at start, so the startup choice fails.
            Assert.Contains(Choice + "Failed", log);
            Assert.All(Command.FulfilmentsByActivity.Values.SelectMany(list => list), f => Assert.False(f.Item2));

            // Flags the first fulfilment of the first activity, which the log then names as
            // eat_stew, and reruns the choice through the console.
            run.Run($"set {CommandPath}.FulfilmentsByActivity[#0][0].Item2 true", $"call {CommandPath}.ChooseActivityAndFulfilment");
            Assert.Contains(Choice + "Completed [eat][eat_stew]", log);
            Assert.Contains("PCCitizenNeedsGymActivityExecuteCommand.Execute: [eat_stew]", log);
            var executed = Assert.IsType<PCCitizenNeedsGymActivityExecuteCommand>(Citizen.NeedManager.CurrentExecutionCommand);
            Assert.Equal("eat_stew", executed.GetFulfillmentInstance.Data.ID);
            // eat_stew: food +40 and stress -10, times the tribe's 1.5
            Assert.Equal(new[] { 90f, 40f, 55f }, Citizen.NeedManager.Needs.Select(n => n.Value));
        }

        [Fact]
        public void ReachedActivitiesAreGroupedByWeightAndTheHeaviestFlaggedOneIsChosen()
        {
            // Groups are ordered by weight, heaviest first; the heaviest group holds both eat and
            // relax.
            Assert.Equal(new[] { 3, 2, 1 }, Command.PossibleActivitiesByWeight.Select(g => g.Key));
            Assert.Equal(new[] { "eat", "relax" }, Command.PossibleActivitiesByWeight[0].Select(a => a.Item1.Item3));
            // stress 70 is below pray's range (80 to 100)
            Assert.Equal(new[] { "eat", "forage", "sleep", "relax" }, Command.FulfilmentsByActivity.Keys.Select(k => k.Item3));

            // Flags fulfilments in three activities, but eat stays unflagged. Relax, the only
            // flagged activity in weight group 3, wins over sleep and forage.
            Flag("forage_berries");
            Flag("sleep_bed");
            Flag("relax_walk");
            Command.ChooseActivityAndFulfilment();
            Assert.Contains(Choice + "Completed [relax][relax_walk]", log);
            Assert.DoesNotContain(log, l => l.Contains("[sleep_bed]") || l.Contains("[forage_berries]"));
        }

        [Fact]
        public void RunChoosesTheFulfilmentFlaggedSinceTheFindStepAndClearNeedsNoFindStep()
        {
            Flag("eat_stew");
            Command.Run();
            Assert.Contains(Choice + "Completed [eat][eat_stew]", log);
            // Clear on a fresh instance that has never run its find step must not throw.
            ScriptableObject.CreateInstance<PCCitizenNeedsGymChooseActivityCommand>().Clear();
        }

        [Fact]
        public void NeedsChangeByTheTribesValuesAndNeedsTheCitizenLacksAreSkipped()
        {
            // Rest starts at 40, so 40 + 50 × 0.5 gives 65.
            Flag("sleep_bed");
            Command.ChooseActivityAndFulfilment();
            // rest +50 times the tribe's 0.5; the citizen has no comfort need
            Assert.Equal(65, Need("rest"));
            Assert.Equal(3, Citizen.NeedManager.Needs.Count);

            // Stress goes from 70 to 40, so relax_walk's own change of -30 is applied unscaled.
            Flag("sleep_bed", false);
            Flag("relax_walk");
            Command.ChooseActivityAndFulfilment();
            // no value of the tribe for relax_walk: its base change
            Assert.Equal(40, Need("stress"));
        }

        [Fact]
        public void ThresholdOfAnActivityWithoutDataIsLoggedAndKeptEmpty()
        {
            var dataManager = (PCCitizenNeedsDataManager)run.Host.Resolve("PCCitizenNeedsDataManager");
            // Renames the first threshold of the second need to an activity with no data. Clear
            // then Run rebuild the lists from this changed data.
            dataManager.Needs[1].ActivityThresholds[0].Item3 = "dance";
            Command.Clear();
            Command.Run();
            Assert.Contains(log, l => l.EndsWith("cannot find activity data for [dance]"));
            Assert.Empty(Command.FulfilmentsByActivity.Single(a => a.Key.Item3 == "dance").Value);
        }
    }
}
