/*
 * Tests the path-finding gym: map drawing and painting, the route list and its cache, saving and
 * refreshing, tick registration, and the A* search over the tile grid. The static helpers turn
 * tile coordinates into pointer commands and extract ten trimmed rows of a texture from the "show"
 * dump. They also resolve the controllers from a scene run and calculate a single route. Texture
 * rows list y = 0 last, as the painting and saving tests both show.
 */
using System.Linq;
using IXRANEX;
using PC.PathFindingGym;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PathFindingGymTests
    {
        // The camera shows 200 pixels a world unit, a tile is 50 pixels and tile (0, 0) spans (560..610, 290..340).
        private static string Mouse(int x, int y) => $"mouse {585 + 50 * x} {315 + 50 * y}";

        /// <summary>
        /// Moves the pointer to the tile's centre and presses and releases the button; Click(4, 8)
        /// sends "mouse 785 715".
        /// </summary>
        private static string[] Click(int x, int y, int button = 0) => new[] { Mouse(x, y), $"down {button}", $"up {button}" };

        /// <summary>
        /// Takes the ten lines after the first line naming the texture, one per map row.
        /// </summary>
        private static string Grid(string shown, string texture) =>
            string.Join("\n", shown.Split('\n').SkipWhile(l => !l.Contains(texture)).Skip(1).Take(10).Select(l => l.Trim()));

        private static PCPathFindingGymController Gym(SceneRun run) => (PCPathFindingGymController)run.Host.Resolve("PCPathFindingGymController");

        /// <summary>
        /// Builds the route, calculates it and advances one frame before returning its data, so the
        /// result is read after that frame.
        /// </summary>
        private static PCPathFindingGymPathFindingData Route(SceneRun run, int x0, int y0, int x1, int y1)
        {
            var path = ((PCPathFindingGymPathListController)run.Host.Resolve("PCPathFindingGymPathListController")).GetPathFindingData(new Vector2Int(x0, y0), new Vector2Int(x1, y1));
            path.Calculate(null);
            run.Run("frame");
            return path.PathFindingData;
        }

        [Fact]
        public void MapIsDrawnFromTheAssetsAndTheSelectedStructurePaintsUnderThePointer()
        {
            var run = new SceneRun("PathFindingGym");
            string shown = run.Run("show");
            Assert.Equal("AAAAAAAABAAAAAAA\nAAACCAAABAAAAAAA", string.Join("\n", Grid(shown, "_StructureTexture").Split('\n').Skip(2).Take(2)));
            Assert.Contains("A=#FFFFFF  B=#3366FF  C=#1A801A  D=#808080", shown);
            Assert.Contains("Label  text \"Forest\"\n        Weight  text \"W: 3\"", shown);

            // Selects the third structure, paints with a left drag from (5, 0) to (6, 0),
            // right-clicks (5, 0) and then clicks off the map. Of all this, only the C at (6, 0)
            // remains.
            run.Run("click Canvas/SelectionPanel/Elements/SelectionButton(Clone)#2", Mouse(5, 0), "down 0", Mouse(6, 0), "up 0", Mouse(5, 0), "down 1", "up 1", "mouse 5 5", "down 0", "up 0");
            // Pixel (640, 340) gives tile ((640 - 560) / 50, (340 - 290) / 50) = (1, 1) after
            // truncation.
            shown = run.Run("mouse 640 340", "show");
            Assert.EndsWith("AAAAAACAAAAAAAAA", Grid(shown, "_StructureTexture"));
            Assert.Contains("Coords  text \"(1, 1)\"", shown);

            Assert.Contains("size 2.6", run.Run("scroll 1", "show"));
            // Drags with the middle button over 150 pointer moves and checks the camera position
            // reported while the button is still held.
            Assert.Contains("camera at (0.00, 0.00", run.Run(Enumerable.Range(0, 150).Select(i => $"mouse {700 + i} {400 + i}").Prepend("down 2").Append("show").Append("up 2").ToArray()));
        }

        [Fact]
        public void RoutesAreSearchedListedPaintedCachedAndManaged()
        {
            var run = new SceneRun("PathFindingGym");
            run.Run("click Canvas/ActivateButton");
            // With routing active, a right click on (0, 0) is followed by left clicks on four
            // destinations. The second click on (4, 8) is served from the cache.
            run.Run(Click(0, 0, 1).Concat(Click(0, 8)).Concat(Click(4, 8)).Concat(Click(8, 5)).Concat(Click(4, 8)).Append("frame").ToArray());
            string shown = run.Run("show");
            Assert.Contains("Dest:  (4, 8)\"\n      State  text \"Ready (cached)\"", shown);
            Assert.Contains("Dest:  (8, 5)\"\n      State  text \"Not Exists\"", shown);
            Assert.Matches("Dest:  \\(4, 8\\)\"\n      State  text \"Ready\n\\(\\d+\\|\\d+ms\\|C:3.5\\)", shown);
            // the highlighted cached row has its own capsule
            Assert.Contains("#FF0000", shown.Split("Capsules")[1].Split("Gym")[0]);

            // Hovering a route paints it on the paths texture. Its capsule moves, so the capsule
            // dump differs after 40 frames.
            shown = run.Run("hover Canvas/PathList/PathView(Clone)#2", "show");
            Assert.Equal("ABBBC...........", Grid(shown, "_PathsTexture").Split('\n')[1]);
            Assert.Contains("A=#00FFFF  B=#00FF00  C=#FFEB04", shown);
            string capsules = run.Run("show").Split("Capsules")[1].Split("Gym")[0];
            Assert.NotEqual(capsules, run.Run("frame 40", "show").Split("Capsules")[1].Split("Gym")[0]);

            // With the cache turned off, the same destination is searched again instead of
            // reported as cached.
            shown = run.Run(new[] { "unhover Canvas/PathList/PathView(Clone)#2", "click Canvas/CacheButton" }.Concat(Click(4, 8)).Append("frame").Append("show").ToArray());
            Assert.Contains("Paths Cache\nFalse", shown);
            Assert.Contains("State  text \"Ready\n(", shown.Split("PathView(Clone)")[1]);

            // Generating fills the list with routes; removing the first route leaves one fewer.
            Assert.Equal(106, run.Run("click Canvas/GenerateButton", "frame", "show").Split("PathView(Clone)").Length - 1);
            Assert.DoesNotContain("Capsule(Clone)", run.Run("click Canvas/CapsulesButton", "show"));
            Assert.Contains("Capsule(Clone)", run.Run("click Canvas/CapsulesButton", "show"));
            Assert.Contains("Ready (cached)", run.Run("show"));
            // Recalculating searches every route again, so no row stays cached.
            Assert.DoesNotContain("Ready (cached)", run.Run("click Canvas/RecalculateButton", "frame", "show"));
            Assert.Equal(105, run.Run("click Canvas/PathList/PathView(Clone)/RemoveButton", "show").Split("PathView(Clone)").Length - 1);
        }

        [Fact]
        public void SaveStoresPaintingAndRoutesAndRefreshDropsUnsavedPainting()
        {
            var run = new SceneRun("PathFindingGym");
            run.Run(new[] { "click Canvas/SelectionPanel/Elements/SelectionButton(Clone)#3" }.Concat(Click(0, 0)).Append("click Canvas/ActivateButton")
                .Concat(Click(15, 9)).Append("frame").Append("click Canvas/SaveButton").Append("frame").ToArray());
            string shown = run.Run("show");
            Assert.StartsWith("B", Grid(shown, "_StructureTexture").Split('\n')[9]);
            Assert.Equal(3, shown.Split("PathView(Clone)").Length - 1);
            Assert.Equal(3, Gym(run).GymManager.MapData.Paths.Count);

            // Paints (1, 0) without saving; Refresh drops it and keeps the saved paint at (0, 0).
            run.Run(new[] { "click Canvas/SelectionPanel/Elements/SelectionButton(Clone)#3" }.Concat(Click(1, 0)).Append("click Canvas/RefreshButton").ToArray());
            Assert.EndsWith("BAAAAAAAAAAAAAAA", Grid(run.Run("show"), "_StructureTexture"));
        }

        [Fact]
        public void TestManagerLogsEveryFrequencyTicksOnceRegistered()
        {
            var run = new SceneRun("PathFindingGym");
            var time = (PC.PCTimeManager)run.Host.Resolve("PCTimeManager");
            int first = time.CurrentTick;
            var log = new System.Text.StringBuilder();
            Application.LogCallback listener = (message, trace, type) => log.AppendLine(message);
            Application.logMessageReceived += listener;
            run.Run("call PCTimeManager.RegisterClient PCTestManager 3", "frame 60");
            Application.logMessageReceived -= listener;
            // Counts the multiples of 3 crossed between the two ticks; with ticks 4 and 70 that
            // gives 23 - 1 = 22 log lines.
            Assert.Equal(time.CurrentTick / 3 - first / 3, log.ToString().Split("TestManager.OnTick[3]").Length - 1);
            Assert.True(time.CurrentTick - first >= 9);
        }

        [Fact]
        public void SearchTakesTheLeastCostOverWeightsAndDiagonalsAndFailsOnABlockedGoal()
        {
            var run = new SceneRun("PathFindingGym");
            // The route's eight nodes make seven moves: a diagonal, five straight steps along y =
            // 1 and a final diagonal, matching the three terms of the expected value.
            var data = Route(run, 8, 0, 15, 0);
            Assert.Equal(EPathState.Ready, data.PathState);
            Assert.Equal("(8, 0) (9, 1) (10, 1) (11, 1) (12, 1) (13, 1) (14, 1) (15, 0)", string.Join(" ", data.AStarNodes.Select(n => $"({n.Position.x}, {n.Position.y})")));
            Assert.Equal(0.5f * 0.5f * 1.4142f + 5 * 0.5f + (0.5f + 1) / 2 * 1.4142f, data.PathValue, 4);
            Assert.Equal(0, data.PathCosts[0]);
            Assert.Equal(14, data.PathCosts.Count);

            PCPathFindingGymTile[,] tiles = Gym(run).MapInstance.MapTiles;
            // Setting structure 2 on (0, 8), (1, 8) and (1, 9) covers every neighbour of corner
            // (0, 9), so neither it nor the changed (0, 8) can be reached.
            tiles[0, 8].SetStructure(2);
            tiles[1, 8].SetStructure(2);
            tiles[1, 9].SetStructure(2);
            Assert.Equal(EPathState.NotExists, Route(run, 0, 0, 0, 9).PathState);
            Assert.Equal(EPathState.NotExists, Route(run, 0, 0, 0, 8).PathState);
        }

        [Fact]
        public void EdgeAndCornerTilesGetOnlyTheNeighboursInsideTheMap()
        {
            var run = new SceneRun("PathFindingGym");
            // Counts show eight-way neighbours: 3 for a corner, 5 on an edge and 8 inside.
            foreach ((string tile, int count) in new[] { ("[0][0]", 3), ("[15][9]", 3), ("[0][5]", 5), ("[7][9]", 5), ("[7][5]", 8) })
            {
                var node = (PCPathFindingGymAstarNode)run.Host.Resolve("PCPathFindingGymPathFinding.AStarTiles" + tile);
                node.SetNeighbors();
                Assert.Equal(count, node.NeighborsCount);
            }
        }
    }
}
