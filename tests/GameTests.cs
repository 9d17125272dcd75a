/*
 * Each test builds a fresh scene with Scene.Build, which clears the shared scene and coroutine
 * list, creates the grid, agent and manager and calls their Start methods in order; an optional
 * callback rewrites the map's cells between Grid.Start and the agent's Start, so the agent's first
 * step sees a chosen world. The tests then read back map cells, the agent's memory (forest), tiles
 * by sprite name, and the score and action texts. Game-loop steps run at once through
 * MonoBehaviour.ResumeCoroutines instead of waiting. The scene and coroutine list are static, so
 * parallel runs would share them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PremierTest
{
    public class GameTests
    {
        // An empty world with the portal at (2,2), for each test to set its cells on.
        private static void Empty(Grid grid)
        {
            // Clears hazards and clues on every cell; hasBeenVisited and hasDeadMonster are not
            // touched here.
            foreach (Case cell in grid.environment)
            {
                // Every test built on Empty therefore starts at (0,0) with no wind or smell unless
                // the test adds it.
                cell.hasMonster = cell.hasPit = cell.hasPortal = cell.hasSmell = cell.hasWind = false;
            }
            // Exactly one portal, at the corner opposite the start on the 3x3 map.
            grid.GetCase(2, 2).hasPortal = true;
        }

        [Fact]
        public void StartMakesA3x3MapAndTakesTheFirstStep()
        {
            // No callback, so the map is random and the asserts below check only what must hold on
            // any generated map.
            GameManager game = Scene.Build();
            Grid map = game.map;
            Agent agent = game.agent;

            Assert.Equal((3, 3), (map.environment.GetLength(0), map.environment.GetLength(1)));
            List<Case> cells = map.environment.Cast<Case>().ToList();
            Case portal = Assert.Single(cells, c => c.hasPortal);
            Assert.False(portal.hasMonster || portal.hasPit || (portal.gridX == 0 && portal.gridY == 0));
            Assert.False(map.GetCase(0, 0).hasMonster || map.GetCase(0, 0).hasPit);
            foreach (Case cell in cells)
            {
                // A cell with both a monster and a pit takes the first branch, so only its smell
                // is checked.
                if (cell.hasMonster)
                {
                    Assert.All(map.GetNeighbours(cell.gridX, cell.gridY), n => Assert.True(n.hasSmell));
                }
                else if (cell.hasPit)
                {
                    Assert.All(map.GetNeighbours(cell.gridX, cell.gridY), n => Assert.True(n.hasWind));
                }
            }
            Dictionary<(int, int), string> tiles = Scene.Tiles(agent);
            Assert.Equal(".", tiles[(0, 0)]);
            // Of 9 tiles, 2 are shown after the first step, (0,0) and the cell the agent moved to,
            // leaving 7 hidden.
            Assert.Equal(7, tiles.Values.Count(s => s == "#"));
            Assert.Contains((agent.position[0], agent.position[1]), new[] { (0, 1), (1, 0) });
            // The first step already costs points, so the score is below zero.
            Assert.True(agent.score < 0);
            Assert.Equal("Score: " + agent.score, agent.performance.text);

            // Every chance at 1: hazards on every cell but (0,0) and the portal, all smelling and
            // windy, a pit under a monster too.
            map.monsterSpawnProbability = map.pitSpawnProbability = 1;
            // Calling Start again generates a new map with the raised chances, on the same Grid.
            map.Start();
            cells = map.environment.Cast<Case>().ToList();
            portal = Assert.Single(cells, c => c.hasPortal);
            foreach (Case cell in cells)
            {
                bool hazard = cell != portal && cell != map.GetCase(0, 0);
                // Each cell is asserted to smell and be windy, hazard or not.
                Assert.Equal((hazard, hazard, true, true), (cell.hasMonster, cell.hasPit, cell.hasSmell, cell.hasWind));
            }
        }

        [Fact]
        public void FirstVisitIsMarkedAndCalmStartClearsNeighbours()
        {
            // The callback runs after the map is generated and before the agent acts.
            GameManager game = Scene.Build(g =>
            {
                Empty(g);
                g.GetCase(1, 0).hasMonster = true;
                g.GetCase(0, 1).hasPit = true;
            });

            Assert.True(game.agent.forest.GetCase(0, 0).hasBeenVisited && game.map.GetCase(0, 0).hasBeenVisited);
            // The asserts expect the hazards placed beside the calm start to be gone once the
            // agent has started.
            Assert.False(game.map.GetCase(1, 0).hasMonster);
            Assert.False(game.map.GetCase(0, 1).hasPit);
            Assert.Equal(new[] { 0, 1 }, game.agent.position);
        }

        [Fact]
        public void RulesKillOnLiveMonsterOrPitAndRememberWhatIsFound()
        {
            GameManager game = Scene.Build(Empty);
            Agent agent = game.agent;
            Grid map = game.map;

            map.GetCase(1, 1).hasMonster = true;
            agent.position = new[] { 1, 1 };
            agent.LifeCycle();
            Assert.True(agent.isDead && agent.forest.GetCase(1, 1).hasMonster);

            // Reset between cases so the death from the case before does not carry into the next
            // one.
            agent.Reset(false, map);
            // The cell still has hasMonster set; with hasDeadMonster added the agent is expected
            // to survive it.
            map.GetCase(1, 1).hasDeadMonster = true;
            agent.position = new[] { 1, 1 };
            agent.LifeCycle();
            Assert.False(agent.isDead);
            Assert.True(agent.forest.GetCase(1, 1).hasDeadMonster);

            map.GetCase(2, 0).hasPit = true;
            map.GetCase(2, 0).hasSmell = true;
            agent.position = new[] { 2, 0 };
            agent.LifeCycle();
            // Clues on the deadly cell, here smell, are remembered along with the pit.
            Assert.True(agent.isDead && agent.forest.GetCase(2, 0).hasPit && agent.forest.GetCase(2, 0).hasSmell);

            agent.Reset(false, map);
            map.GetCase(2, 1).hasPit = true;
            agent.forest.GetCase(2, 1).hasPit = true;
            agent.position = new[] { 2, 2 };
            agent.LifeCycle();
            // Reaching the portal at (2,2) is expected to clear the pit set at (2,1) in both the
            // map and memory.
            Assert.False(map.GetCase(2, 1).hasPit || agent.forest.GetCase(2, 1).hasPit);
            Assert.True(agent.goalAchieved && agent.forest.GetCase(2, 2).hasPortal);
        }

        [Fact]
        public void WindyAndSmellyStartMovesToLowestPitRiskAndThrowsRock()
        {
            GameManager game = Scene.Build(g =>
            {
                Empty(g);
                g.GetCase(0, 0).hasWind = true;
                g.GetCase(0, 0).hasSmell = true;
            });
            Agent agent = game.agent;

            // One hazard of each may explain the clue: 0.1 / (1 - 0.9²) each, not 1.
            Case north = agent.forest.GetCase(0, 1);
            // The denominator is the chance that at least one of the two unvisited neighbours
            // holds the hazard: 1 - 0.81 = 0.19, and 0.1 / 0.19 ≈ 0.526.
            Assert.Equal(0.526, north.pitProb, 3);
            Assert.Equal(0.526, north.monsterProb, 3);
            Assert.Equal(new[] { 1, 0 }, agent.position);
            Assert.StartsWith("Throw rock\nMoving\n", agent.textActions.text);
            // The score of -11 is a move (-1) plus a rock (-10), the same costs the actions test
            // shows.
            Assert.Equal(-11, agent.score);
        }

        [Fact]
        public void DecisionWeighsOnlyCombinationsThatAgreeWithMemory()
        {
            GameManager game = Scene.Build(Empty);
            Agent agent = game.agent;
            // A fresh GridCopy, so only the flags set below are known to the decision.
            agent.forest = new GridCopy(game.map);
            GridCopy memory = agent.forest;
            memory.GetCase(0, 0).hasBeenVisited = memory.GetCase(0, 0).hasWind = true;
            memory.GetCase(1, 0).hasBeenVisited = memory.GetCase(1, 0).hasSmell = true;
            agent.position = new[] { 1, 0 };

            var frontier = new List<Case> { memory.GetCase(0, 1), memory.GetCase(1, 1) };
            var possibilities = new Possibilities(frontier, memory.environment);
            // Two frontier cells give 2² = 4 true/false combinations.
            Assert.Equal(4, possibilities.allPossibilities.Count);
            // With false the one combination left puts a hazard at (0,1) only, matching (0,0)'s
            // wind; with true it puts one at (1,1) only, matching (1,0)'s smell.
            Assert.Equal(new[] { true, false }, possibilities.RemoveInaccuratePossibilities(agent.position, false).Single().combination.Values);
            Assert.Equal(new[] { false, true }, possibilities.RemoveInaccuratePossibilities(agent.position, true).Single().combination.Values);

            (string action, int[] target, bool rock) = agent.Decision();
            Assert.Equal(("move", 2, 0, true), (action, target[0], target[1], rock));
            // (0,1) is the only frontier cell that can explain (0,0)'s wind, so its pit chance is
            // 1.
            Assert.Equal(1f, memory.GetCase(0, 1).pitProb);
            // (0,1) next to two visited cells weighs once: it still holds (0,0)'s pit for sure;
            // the monster met at (1,1) explains (1,0)'s smell, so (2,0) is back to 0.1.
            memory.GetCase(1, 1).hasBeenVisited = memory.GetCase(1, 1).hasWind = memory.GetCase(1, 1).hasMonster = true;
            agent.Decision();
            Assert.Equal(1f, memory.GetCase(0, 1).pitProb);
            Assert.Equal(0.1, memory.GetCase(2, 0).monsterProb, 3);

            memory.GetCase(1, 0).hasPortal = true;
            // With the portal known at the agent's cell, the decision is to exit.
            Assert.Equal("exit", agent.Decision().Item1);
        }

        [Fact]
        public void ActionsRevealTilesAndKeepScoreAndLastThreeActions()
        {
            GameManager game = Scene.Build(g =>
            {
                Empty(g);
                g.GetCase(1, 1).hasSmell = g.GetCase(1, 1).hasWind = true;
                g.GetCase(2, 0).hasMonster = true;
            });
            Agent agent = game.agent;
            int score = agent.score;

            agent.effector.SendActionToEffecteur(("move", new[] { 1, 1 }, false));
            // A plain move costs 1 and reveals the cell's sprite, smell and wind together.
            Assert.Equal(("SW", score - 1), (Scene.Tiles(agent)[(1, 1)], agent.score));
            agent.effector.SendActionToEffecteur(("move", new[] { 2, 0 }, true));
            // Moving with a rock onto the monster costs 12 in all and shows the monster as dead.
            Assert.Equal(("X", score - 12), (Scene.Tiles(agent)[(2, 0)], agent.score));
            Assert.Equal((2f, 0f), (agent.transform.position.x, agent.transform.position.y));
            agent.effector.SendActionToEffecteur(("exit", null, false));
            Assert.Equal(score - 12 + 30, agent.score);
            Assert.Equal("Score: " + agent.score, agent.performance.text);
            // The newest action comes first and only three lines are kept.
            Assert.Equal("Exit\nThrow rock\nMoving\n", agent.textActions.text);
        }

        [Fact]
        public void DeathCostsAndRestartsSameMapWinBringsLargerMap()
        {
            GameManager game = Scene.Build(Empty);
            Agent agent = game.agent;
            GridCopy memory = agent.forest;
            int score = agent.score;

            agent.isDead = true;
            // One resume runs a step of the game loop, which sees the death flag.
            MonoBehaviour.ResumeCoroutines();
            Assert.Equal("Score: " + (score - 30), agent.performance.text);
            Assert.Equal(new[] { 0, 0 }, agent.position);
            // Dying keeps the same memory object and the same map; only the agent goes back to
            // (0,0).
            Assert.Same(memory, agent.forest);
            Assert.False(agent.isDead);

            agent.goalAchieved = true;
            MonoBehaviour.ResumeCoroutines();
            // Winning grows the map from 3 to 4 cells a side.
            Assert.Equal(4, game.map.size);
            // 17 renderers are 16 tiles plus the agent; 15 stay hidden after the first step.
            Assert.Equal(17, GameObject.scene.Count(o => o.GetComponent<SpriteRenderer>() != null));
            Assert.Equal(15, Scene.Tiles(agent).Values.Count(s => s == "#"));
            Assert.Equal(4, agent.forest.environment.GetLength(0));
            Assert.Equal(6.2f, game.camera.orthographicSize, 3);
        }

        [Fact]
        public void SensorAndLookUpsFindTheRightCells()
        {
            GameManager game = Scene.Build();
            Grid map = game.map;
            GridCopy memory = game.agent.forest;

            Assert.Same(map, game.agent.sensor.GetMap());
            Assert.Same(map.GetCase(2, 1), game.agent.sensor.LookAtPosition(new[] { 2, 1 }));
            // The order of a corner's neighbours is asserted; for (1,1) the order is sorted away.
            Assert.Equal(new[] { (0, 1), (1, 0) }, map.GetNeighbours(0, 0).Select(c => (c.gridX, c.gridY)));
            Assert.Equal(new[] { (0, 1), (1, 0), (1, 2), (2, 1) }, map.GetNeighbours(1, 1).Select(c => (c.gridX, c.gridY)).OrderBy(p => p));
            // Index 7 on a 3-wide grid is x = 7 % 3 = 1, y = 7 / 3 = 2.
            Assert.Equal(new[] { 1, 2 }, map.GetCoordinatesFromPosition(7));
            Assert.Equal(new[] { (1, 2), (2, 1) }, memory.GetNeighbours(2, 2).Select(c => (c.gridX, c.gridY)));
            Assert.Equal((2, 1), (memory.GetCase(2, 1).gridX, memory.GetCase(2, 1).gridY));

            var frontier = new List<Case> { memory.GetCase(0, 1), memory.GetCase(1, 0) };
            // Each bool is paired with the frontier cell at the same index, keyed by its
            // coordinates.
            Possibility possibility = new Possibilities(frontier, memory.environment).GeneratePossibility(new List<bool> { true, false }, 2);
            Assert.Equal(new[] { (0, 1, true), (1, 0, false) }, possibility.combination.Select(p => (p.Key[0], p.Key[1], p.Value)));

            // Each case's own position, as CreateGrid lays it out with cells 2 wide, gives it back.
            map.caseRadius = 1;
            map.Start();
            // Each case's position maps back to that same case object.
            Assert.All(map.environment.Cast<Case>(), c => Assert.Same(c, map.CaseFromPoint(c.position)));
        }
    }
}
