using UnityEngine;
using UnityEngine.UI;

namespace PremierTest
{
    /// <summary>
    /// Carries out the intention from Agent: it moves the agent, throws rocks, exits and updates
    /// the score text.
    /// </summary>
    public class Effecteur : MonoBehaviour
    {
        private (string, int[], bool) action; //(nom_fonction, parametres_fonction)
        public Agent agent;             // Agent 
        public Grid map;                // map du jeu
        public Text scoreText;          

        /// <summary>
        /// Effecteur constructor
        /// </summary>
        /// <param name="_map">map du jeu</param>
        public Effecteur(Grid _map)
        {
            //grab components
            agent = gameObject.GetComponent<Agent>();
            map = _map;
        }

        private void Start()
        {
            action = (null, null, false);
        }


        /// <summary>
        /// fonction pour recevoir l'action courante depuis l'agent
        /// </summary>
        /// <param name="intention">(string) action a faire , (int[]) coordonees de la case cible, (bool) faut il jeter la rock </param>
        public void SendActionToEffecteur((string, int[], bool) intention)
        {
            action = intention; // recuperent le (action, position_agent)
            DoAction();
        }

        //fonction qui declenche l'action selon le nom_action
        private void DoAction()
        {
            switch (action.Item1)
            {
                case "move":
                    agent.AddActionToUI("Moving");
                    // The rock is thrown after the move, at the cell just entered, because
                    // ThrowRock reads agent.position.
                    Move(action.Item2);
                    if(action.Item3){ // faut il jeter une rock ou non 
                        agent.AddActionToUI("Throw rock");
                        ThrowRock();
                    } 
                    break;
                case "exit":
                    agent.AddActionToUI("Exit");
                    GetOut();
                    break;
            }
        }

        //move agent in UI
        private void Move(int[] newPos)
        {
            
            agent.position[0] = newPos[0];
            agent.position[1] = newPos[1];
            agent.transform.position = new UnityEngine.Vector2(agent.position[0], agent.position[1]);
            // Each cell is revealed once; hasBeenVisited is set in both the agent's copy and the
            // real grid so the two stay in step.
            if (!agent.forest.GetCase(agent.position[0], agent.position[1]).hasBeenVisited){
                agent.forest.GetCase(agent.position[0], agent.position[1]).hasBeenVisited = true;
                map.GetCase(agent.position[0], agent.position[1]).hasBeenVisited = true;
                map.GetCase(agent.position[0], agent.position[1]).BeVisible();
            }
            // Each move costs 1 point, even onto cells already visited.
            agent.score--;
            UpdateScore();
        }
        /// <summary>
        /// lancer la rock sur la case cible 
        /// </summary>
        private void ThrowRock()
        {
            int[] currentPos = agent.position;
            int i = currentPos[0];
            int j = currentPos[1];
            // Kills in both grids, so the real map and the agent's copy agree; a rock costs 10
            // whether or not a monster is there.
            map.environment[i, j].KillMonster(agent);
            agent.forest.environment[i, j].KillMonster(agent);
            agent.score -= 10;
            UpdateScore();
        }

        //Get out og the map via the portal
        private void GetOut()
        {
            agent.goalAchieved = true;
            // The exit reward grows with the map: 30 on a 3x3 map, 40 on 4x4.
            agent.score += 10 * map.size;
            UpdateScore();
        }

        public void UpdateScore()
        {
            scoreText.text = "Score: " + agent.score.ToString();
        }

    }
}
