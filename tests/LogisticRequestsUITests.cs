/*
 * Tests the logistic-requests debug panel in its logistic and diseases modes. The logistic tests
 * check the free and assigned executors, the unassigned requests and the citizen lists. They
 * follow how these rows change as logistic ticks run, requests are disposed, a citizen dies or an
 * executor is added. The diseases tests change citizens' health needs and check the row labels and
 * status colours, and the summary counts of sick citizens, hospital slots and medications. Rows
 * are read only from active children of each list's Rows object, and each label or image is found
 * by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PC.Citizens;
using PC.Logistics;
using PC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LogisticRequestsUITests : IDisposable
    {
        private const string Panel = "Canvas/LogisticRequestsPanel/";
        /// <summary>
        /// Expected priority colour for the first citizen state, which has no named Color constant.
        /// </summary>
        private static readonly Color Orange = new Color(1f, 0.5f, 0f);
        private readonly List<string> log = new List<string>();
        private SceneRun run;

        public LogisticRequestsUITests() => Application.logMessageReceived += Record;

        public void Dispose() => Application.logMessageReceived -= Record;

        private void Record(string message, string stackTrace, LogType type) => log.Add(message);

        /// <summary>
        /// A data folder, when given, replaces the default data the scene loads.
        /// </summary>
        private void Open(string mode, string dataFolder = null) => run = new SceneRun("LogisticRequestsUI:" + mode, dataFolder);

        /// <summary>
        /// Only active rows count; inactive children of Rows are not listed.
        /// </summary>
        private IEnumerable<GameObject> Rows(string list) =>
            run.Host.Find(Panel + list + "/Rows").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf);

        /// <summary>
        /// Each active row must hold exactly one TMP_Text with this name, or Single throws.
        /// </summary>
        private string[] Texts(string list, string label) =>
            Rows(list).Select(row => row.GetComponentsInChildren<TMP_Text>().Single(t => t.name == label).text).ToArray();

        private Color[] Colors(string list, string image) =>
            Rows(list).Select(row => row.GetComponentsInChildren<Image>().Single(i => i.name == image).color).ToArray();

        private PCExecutorsManager Executors => (PCExecutorsManager)run.Host.Resolve("PCExecutorsManager");
        /// <summary>
        /// Index is zero-based while the panel labels citizens from [1]; Citizen(3) is shown as
        /// "[4] Citizen".
        /// </summary>
        private PCCitizen Citizen(int index) => (PCCitizen)run.Host.Resolve($"PCCitizenManager.State.Citizens[{index}]");
        private string Info => run.Host.Find(Panel + "DiseasesGeneralInfo/Text").GetComponent<TMP_Text>().text;

        /// <summary>Runs the logistic ticks that the executor needs to carry its request to the end.</summary>
        private void CarryToTheEnd(int executor)
        {
            // Runs 30 frames per unit of the request path's cost, rounded up; a cost of 2.3 gives
            // frame 90.
            float cost = Executors.Executors[executor].RequestExecuteCommand.GetRequest().LogisticPath.PathFindingData.PathValue;
            run.Run($"frame {30 * (int)Math.Ceiling(cost)}");
        }

        [Fact]
        public void LogisticModeListsTheGameAndFreeExecutorsTakeTheNearestRequests()
        {
            Open("Logistic");
            Assert.Equal(new[] { "[1] Citizen", "[2] Citizen" }, Texts("FreeExecutors", "Citizen"));
            Assert.Equal(new[] { "depot\n(3, 0)", "depot\n(3, 0)" }, Texts("FreeExecutors", "BaseCoords"));
            // Type labels carry a "PCLogisticRequest" prefix, stripped here so only the kind is
            // compared.
            Assert.Equal(new[] { "Scavenge", "Resource", "Resource", "Explore", "Resource" }, Texts("UnassignedRequests", "Type").Select(t => t.Replace("PCLogisticRequest", "")));
            Assert.Equal("<sprite name=\"icon_wood\">3<sprite name=\"icon_stone\">1", Texts("UnassignedRequests", "Resource")[0]);
            Assert.All(Texts("UnassignedRequests", "EndCoords"), t => Assert.Equal("", t));
            Assert.Equal(new[] { "[1] Citizen", "[2] Citizen", "[3] Citizen", "[4] Citizen" }, Texts("AllCitizens", "CitizenText"));

            // the first logistic tick finds the providers; each executor takes the nearest to its base
            run.Run("frame 30");
            // After the first tick both free executors have taken requests, so the free list is
            // empty.
            Assert.Empty(Rows("FreeExecutors"));
            Assert.Equal(new[] { "[1] Citizen", "[2] Citizen" }, Texts("AssignedRequests", "Citizen"));
            Assert.Equal(new[] { "warehouse\n(1, 2)", "warehouse\n(1, 2)" }, Texts("AssignedRequests", "StartCoords"));
            Assert.Equal(new[] { "Construction\n(6, 4)", "(9, 0)" }, Texts("AssignedRequests", "EndCoords"));
            Assert.Equal(new[] { "<sprite name=\"icon_wood\">5", "<sprite name=\"icon_stone\">2" }, Texts("AssignedRequests", "Resource"));
            Assert.Equal(new[] { "Deconstruction\n(2, 5)", "farm\n(8, 1)", "(9, 2)" }, Texts("UnassignedRequests", "EndCoords"));
            Assert.Equal(new[] { "W: 26", "W: 26", "W: 40" }, Texts("UnassignedRequests", "Weight"));
            Assert.Equal(new[] { Color.red, Color.red }, Colors("AllCitizens", "Status").Take(2));

            // Locking the fourth citizen moves it below the third when the list is sorted by
            // request. The later click on the third row (#2) therefore focuses citizen [4].
            Citizen(3).NeedManager.SetLock(true);
            run.Run($"toggle {Panel}AllCitizens/SortByRequest on");
            Assert.Equal(new[] { "[1] Citizen", "[2] Citizen", "[4] Citizen", "[3] Citizen" }, Texts("AllCitizens", "CitizenText"));
            run.Run($"click {Panel}AssignedRequests/Rows/RequestRow(Clone)/FocusStart", $"click {Panel}AllCitizens/Rows/CitizenRow(Clone)#2/Focus");
            Assert.Contains("Camera focused on structure [Warehouse] at (1, 2) and its selection and the board", log);
            Assert.Contains("Camera focused on citizen [4]", log);
            // Closing unloads the panel's scene.
            run.Run($"click {Panel}Close");
            Assert.DoesNotContain(Engine.Scenes, s => s.name == "PCDebugLogisticRequestsUI");
        }

        [Fact]
        public void DiseasesModeCountsTheSickAndRowsFollowTheHealthNeed()
        {
            Open("Diseases");
            Assert.StartsWith("Citizens:  All(4)", Info);
            Assert.EndsWith("NEEDED: hospital slots:0     Medications:0", Info);
            // Each of the four citizens starts at health need 45.
            Assert.Equal(Enumerable.Repeat("Health Need: 45", 4), Texts("Diseases", "DiseasInfoLabel"));
            Assert.Equal(550, run.Host.Find(Panel + "Close").transform.position.x);

            // Health 45 + 30 = 75 puts citizen [3] in the Serious stage with a yellow status.
            // Sorting by health then lists it first.
            Citizen(2).NeedManager.GetHealthNeed().ChangeValue(30);
            Assert.Equal("Health Need: 75", Texts("Diseases", "DiseasInfoLabel")[2]);
            Assert.Equal("work_quarry", Texts("Diseases", "SourceLabel")[2]);
            Assert.Equal(Color.yellow, Colors("Diseases", "Status")[2]);
            Assert.Contains("Serious(1)", Info);
            run.Run($"toggle {Panel}Diseases/SortByHealth on");
            Assert.Equal("[3] Citizen", Texts("Diseases", "CitizenNameLabel")[0]);
        }

        [Fact]
        public void DisposedRequestsLeaveTheListsACompletedOneFreesItsExecutorAndADeadCitizensIsDisposed()
        {
            Open("Logistic");
            run.Run("frame 30");
            // Disposing every request in the three managers removes all unassigned rows.
            foreach (string manager in new[] { "PCResourceRequestsManager", "PCScavengeRequestsManager", "PCExploreRequestsManager" })
                ((IEnumerable<PCLogisticRequest>)run.Host.Resolve(manager + ".Requests")).ToList().ForEach(request => request.Dispose());
            Assert.Empty(Rows("UnassignedRequests"));

            // the first executor carries 5 of 8 wood and takes the request for the rest
            CarryToTheEnd(1);
            Assert.Equal(new[] { "[2] Citizen" }, Texts("FreeExecutors", "Citizen"));
            Assert.Equal(new[] { "[1] Citizen" }, Texts("AssignedRequests", "Citizen"));
            Assert.Equal(new[] { "<sprite name=\"icon_wood\">3" }, Texts("AssignedRequests", "Resource"));

            // Killing the first citizen removes its assigned request and the construction request.
            // It also drops the citizen from the list, leaving [2] as the only free executor.
            Citizen(0).Tribe.TribeCitizensManager.KillCitizen(Citizen(0));
            Assert.Empty(Rows("AssignedRequests"));
            Assert.Equal(new[] { "[2] Citizen" }, Texts("FreeExecutors", "Citizen"));
            Assert.Empty(((PCConstructionsRequestsManager)run.Host.Resolve("PCConstructionsRequestsManager")).GetAllRequests());
            Assert.Equal(new[] { "[2] Citizen", "[3] Citizen", "[4] Citizen" }, Texts("AllCitizens", "CitizenText"));

            // An executor without a citizen shows "No Citizen!" and a red release status.
            Executors.AddExecutor(null, Executors.Executors[0].ExecutorBase);
            Assert.Equal(new[] { "[2] Citizen", "No Citizen!" }, Texts("FreeExecutors", "Citizen"));
            Assert.Equal(new[] { Color.green, Color.red }, Colors("FreeExecutors", "ReleaseStatus"));
        }

        [Fact]
        public void PriorityGoesFromLockedToWorkplaceToArrivingToInterruptableToOther()
        {
            Open("Logistic");
            run.Run("frame 3");
            PCCitizen citizen = Citizen(3);
            // The citizen's current execution command is changed step by step, and the priority
            // and colour are recorded after each change.
            var command = citizen.NeedManager.CurrentExecutionCommand;
            var priorities = new List<(int, Color)>();
            void Add() => priorities.Add((PCGameDebugLogisticCitizenEntryView.CalculatePriority(citizen, out Color color), color));
            Add();
            // Changing the activity type on the shared asset: Interruptable gives 2 and green,
            // Standard gives 1 and cyan.
            command.ActivityInstance.Asset.Data.Type = PCDataCitizenActivitiesTuple.EType.Interruptable;
            Add();
            command.ActivityInstance.Asset.Data.Type = PCDataCitizenActivitiesTuple.EType.Standard;
            Add();
            // Removing the citizen from its slot's active users gives 3 and yellow; locking its
            // needs then gives 5 and red.
            command.RelatedUsageSlots.ActiveUsers.Remove(citizen);
            Add();
            citizen.NeedManager.SetLock(true);
            Add();
            // A null citizen gives 0 and black.
            priorities.Add((PCGameDebugLogisticCitizenEntryView.CalculatePriority(null, out Color none), none));
            Assert.Equal(new[] { (4, Orange), (2, Color.green), (1, Color.cyan), (3, Color.yellow), (5, Color.red), (0, Color.black) }, priorities);
        }

        [Fact]
        public void DiseaseStagesFollowHealthAndAreCountedWithTheLowHealthOnes()
        {
            Open("Diseases");
            // From 45 these give 40, 60, 80 and 95: one healthy citizen and one each in the
            // Hidden, Serious and Severe stages.
            float[] changes = { -5, 15, 35, 50 };
            for (int i = 0; i < 4; i++)
                Citizen(i).NeedManager.GetHealthNeed().ChangeValue(changes[i]);
            Assert.Contains("All(4)", Info);
            Assert.Contains("Hidden(1)", Info);
            Assert.Contains("Serious(1)", Info);
            Assert.Contains("Severe(1)", Info);
            Assert.EndsWith("hospital slots:3     Medications:6", Info);
            Assert.Equal(new[] { Color.green, Color.magenta, Color.yellow, Color.red }, Colors("Diseases", "Status"));

            // 95 - 60 = 35 ends citizen [4]'s disease and clears its source. The summary then asks
            // for one hospital slot and two medications fewer.
            Citizen(3).NeedManager.GetHealthNeed().ChangeValue(-60);
            Assert.False(Citizen(3).HasStatus("Disease_2"));
            Assert.Equal("", Citizen(3).CitizenDiseaseManager.DiseaseSource);
            Assert.EndsWith("hospital slots:2     Medications:4", Info);

            // a health need that starts above 50 makes every citizen sick from the start
            string data = Directory.CreateTempSubdirectory().FullName, needs = "PCGameNeedsDataManager.json";
            File.WriteAllText(Path.Combine(data, needs), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", needs))
                .Replace("\"health\", \"IsPositive\": false, \"Value\": 45", "\"health\", \"IsPositive\": false, \"Value\": 55"));
            Open("Diseases", data);
            Assert.Contains("Hidden(4)", Info);
            Assert.Equal(Enumerable.Repeat(Color.magenta, 4), Colors("Diseases", "Status"));
        }
    }
}
