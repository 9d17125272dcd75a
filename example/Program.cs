using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace PremierTest
{
    /// <summary>
    /// Stand-in for the Unity scene: makes its objects, sets what the inspector would and starts
    /// them in the engine's order.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Builds and starts the scene. world, when given, sets the grid's cells right after
        /// Grid.Start (tests use it to choose the map).
        /// </summary>
        public static GameManager Build(Action<Grid> world = null)
        {
            // A new scene: nothing is left of an earlier one.
            GameObject.scene.Clear();
            MonoBehaviour.coroutines.Clear();

            Grid grid = new GameObject().AddComponent<Grid>();
            grid.caseRadius = 0.5f;
            grid.notVisibleSprite = Blank("#");
            grid.emptySprite = Blank(".");
            grid.monsterSprite = Blank("M");
            grid.pitSprite = Blank("P");
            grid.smellSprite = Blank("S");
            grid.windSprite = Blank("W");
            grid.smellAndWindSprite = Blank("SW");
            grid.portalSprite = Blank("O");
            grid.deadMonsterSprite = Blank("X");
            grid.pitAndMonsterSprite = Blank("PM");
            grid.pitAndDeadMonsterSprite = Blank("PX");
            grid.agentSprite = Blank("A");

            GameObject agentObject = new GameObject();
            Agent agent = agentObject.AddComponent<Agent>();
            Capteur capteur = agentObject.AddComponent<Capteur>();
            Effecteur effecteur = agentObject.AddComponent<Effecteur>();
            agentObject.AddComponent<SpriteRenderer>().sprite = grid.agentSprite;
            Text score = new GameObject().AddComponent<Text>();
            agent.performance = score;
            effecteur.scoreText = score;
            agent.textActions = new GameObject().AddComponent<Text>();
            effecteur.agent = agent;
            effecteur.map = grid;
            capteur.UpdateMap(grid);
            grid.agent = agent;

            GameManager manager = new GameObject().AddComponent<GameManager>();
            manager.agent = agent;
            manager.map = grid;
            manager.camera = new GameObject().AddComponent<Camera>();

            Start(grid);
            world?.Invoke(grid);
            Start(agent);
            Start(effecteur);
            Start(manager);
            return manager;
        }

        /// <summary>
        /// What the tiles' sprites show, by position; the agent's own sprite is left out.
        /// </summary>
        public static Dictionary<(int, int), string> Tiles(Agent agent)
        {
            var tiles = new Dictionary<(int, int), string>();
            foreach (GameObject tile in GameObject.scene)
            {
                SpriteRenderer renderer = tile.GetComponent<SpriteRenderer>();
                if (renderer != null && tile != agent.gameObject)
                {
                    tiles[(Mathf.RoundToInt(tile.transform.position.x), Mathf.RoundToInt(tile.transform.position.y))] = renderer.sprite.name;
                }
            }
            return tiles;
        }

        private static Sprite Blank(string name)
        {
            return new Sprite { name = name };
        }

        // The engine calls Start, public or private, once on each component.
        private static void Start(MonoBehaviour behaviour)
        {
            behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, null);
        }
    }

    /// <summary>
    /// Stand-in for the Unity player: plays the scene and prints the screen after each step.
    /// An optional argument gives the number of steps; without it the game goes on until stopped.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int steps = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
            GameManager manager = Scene.Build();
            Print(manager, 1);
            // The game goes on while its routine runs; an exception logged by the engine ends it.
            for (int step = 2; step <= steps && MonoBehaviour.coroutines.Count > 0; step++)
            {
                var wait = (WaitForSeconds)MonoBehaviour.coroutines[0].Current;
                Thread.Sleep(TimeSpan.FromSeconds(wait.seconds));
                MonoBehaviour.ResumeCoroutines();
                Print(manager, step);
            }
        }

        private static void Print(GameManager manager, int step)
        {
            Agent agent = manager.agent;
            var tiles = Scene.Tiles(agent);
            Console.WriteLine("--- step " + step + " ---");
            Console.WriteLine(agent.performance.text);
            Console.Write(agent.textActions.text);
            Console.WriteLine("camera: " + manager.camera.orthographicSize);
            int agentX = Mathf.RoundToInt(agent.transform.position.x);
            int agentY = Mathf.RoundToInt(agent.transform.position.y);
            for (int y = manager.map.size - 1; y >= 0; y--)
            {
                string row = "";
                for (int x = 0; x < manager.map.size; x++)
                {
                    string sprite = x == agentX && y == agentY ? agent.GetComponent<SpriteRenderer>().sprite.name : tiles[(x, y)];
                    row += sprite.PadRight(3);
                }
                Console.WriteLine(row.TrimEnd());
            }
        }
    }
}
