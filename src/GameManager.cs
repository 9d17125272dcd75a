using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PremierTest
{
    public class GameManager : MonoBehaviour
    {
        public Agent agent;
        public Grid map;
        public Camera camera;
        IEnumerator coroutine;
        private void Start()
        {
            // Rules and the agent's copy need map.environment, so this assumes Grid.Start has
            // already run.
            agent.rulesDB = new RulesDB(agent, map);
            agent.forest = new GridCopy(map);
            StartGameRoutine();
            
        }

        void StartGameRoutine()
        {
            float time = 1f;
            coroutine = GameRoutine(time);
            StartCoroutine(coroutine);
        }

        /// <summary>
        /// Mettre ļ jour l'affichage les decisions et actions de l'agent 
        /// </summary>
        /// <param name="time"> duree entre chaque action (utilise pour le coroutine)</param>
        /// <returns></returns>
        IEnumerator GameRoutine(float time)
        {
            // One step per tick: a death penalty and reset, a new larger map, or one agent
            // decision, never two in the same tick.
            while (true)
            {
                //s'il est mort il perd des points et reset 
                if (agent.isDead)
                {
                    // The death penalty grows with the map, -30 on 3x3; the same map is kept and
                    // the agent's knowledge stays.
                    agent.score -= 10*map.size;
                    agent.Reset(false, map);
                }
                //s'il arrivee a sortir
                else if (agent.goalAchieved)
                //on genere une nouvelle map plus complexe et on recommence 
                {
                    // Each win adds one row and one column; the camera is zoomed out by a fixed
                    // 1.2 each time.
                    int newMapSize = map.size + 1;
                    map.GenerateNewMap(newMapSize);
                    agent.Reset(true, map);
                    camera.orthographicSize += 1.2f;
                }
                else
                {
                    agent.LifeCycle();
                }

                yield return new WaitForSeconds(time);
            }
        }


    }
}
