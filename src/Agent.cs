using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PremierTest
{
    /// <summary>
    /// Agent drives one decision per game tick: rules run first, then a move or exit is chosen from
    /// its own copy of the map and handed to the Effecteur.
    /// </summary>
    public class Agent : MonoBehaviour
    {
        public int[] position;          //position dans la case
        public Capteur sensor;          // componenet capteur de l'agent 
        public Effecteur effector;      // componenet effecteur de l'agent
        public int score;               // score de l'agent
        public bool isDead;             // savoir s'il est mort
        public RulesDB rulesDB;       // rulesDBpour les actions de l'agent
        public Text performance;        // canvas text pour le score de l'agent
        public GridCopy forest;         // map d'assiciation de l'agent
        public bool goalAchieved;       // Savoir s'il a reussi ou non 
        /// <summary>
        /// Tuple is (action name, target cell, throw a rock); it is cleared back to (null, null,
        /// false) after every send so no stale target carries over.
        /// </summary>
        private (string, int[], bool) intention; //string pour action, int position de la case cible, bool pour jeter une rock ou non
        public Text textActions;        //canvas text pour les dernieres actions
        /// <summary>
        /// Mettre ļ jour l'affichage lors de changement de map (changement de score)
        /// </summary>
        /// <param name="grid"> la measnie </param>
        internal void UpdateDisplay(Grid grid)  // Lorsque l'on regenere une nouvelle map on montre le score actuel 
        {
            effector.UpdateScore();
        }


        /// <summary>
        /// initialisation 
        /// </summary>
        private void Start()
        {
            sensor = gameObject.GetComponent<Capteur>();
            effector = gameObject.GetComponent<Effecteur>();
            position = new int[2];
            score = 0;
            performance.text = score.ToString();
            // Same empty intention that Reset and LifeCycle restore, so Effecteur's switch matches
            // no action for it.
            intention = (null, null, false);
            isDead = false;
        }

        /// <summary>
        /// Reinitialiser l'agent lors d'un reset ou nouvelle map
        /// </summary>
        /// <param name="newMap"> booleen pour savoir s'il doit generer une nouvelle map </param>
        /// <param name="map"> la map du jeu</param>
        public void Reset(bool newMap, Grid map)
        {
            if (newMap)
            {
                // The copy is rebuilt only on a new map; after a death the agent keeps what it
                // already learned about the same map.
                forest = new GridCopy(map);
            }
            // A fresh array, so any caller still holding the old position array is not moved with
            // the agent.
            position = new int[2];
            gameObject.transform.position = Vector2.zero;
            isDead = false;
            intention = (null, null, false);
            goalAchieved = false;
            UpdateDisplay(map);
        }

        //method qui lance les regles, choisit un intention et envoie a l'effecteur pour faire l'action 
        public void LifeCycle()
        {
             // lancer toutes les regles
             foreach (var rule in rulesDB.rules)
            {
                // Every rule whose premise holds fires, in list order, so an earlier conclusion
                // can change what a later premise sees, such as setting isDead.
                if (rule.premise())
                {
                    rule.conclusion();
                }
            }
            // s'il ne mort pas faire la decision d'action
            if (!isDead)
            {
                // Decision is skipped once a rule has marked the agent dead; the game routine then
                // handles the penalty and reset.
                intention = Decision();


                //action devient composé de action + une case cible 
                effector.SendActionToEffecteur(intention);
                intention = (null, null, false);
            }

        }
        
        //method qui ajoute une case pour les dernieres actions effectué par l'agent 
        public void AddActionToUI(string action){
            // Keeps at most three lines: the new action plus the first two of the previous text.
            // Example: "Exit" over "Moving\nThrow rock\nMoving\n" gives "Exit\nMoving\nThrow
            // rock\n".
            var listeActions = textActions.text.Split('\n');
            string newActionsText = action + "\n";
            for (int i = 0; i < listeActions.Length; i++)
            {    
                // Stopping at index 2 is what caps the history; raising it lengthens the list
                // shown.
                if(i == 2){
                    break;
                }
                newActionsText += listeActions[i] + "\n";
            }
            textActions.text = newActionsText;
        }

        /// <summary>
        /// Methode pour decider lorsque l'agent doit faire.
        /// </summary>
        /// <returns> un tuple avec une action, la case cible (celle avec le plus de chance de reussir) et un booleen s'il doit utiliser la rock ou non </returns>
        public (string, int[], bool) Decision()
        {
            //si la case actuel contient le portail on sort
            if (forest.environment[position[0], position[1]].hasPortal){
                // The target cell is unused for "exit", so a zeroed array is enough.
                return ("exit", new int[2], false);
            }
            
            //on calcul les possibilites
            List<Case> frontier = new List<Case>();
            /* on cherche dans la grille l'agent la case prioritaire: 
            celle qui n'est pas visité et avec le moins de risque mortel*/
            for (int i = 0; i< forest.map.size; i++)
            {
                // Assumes the copy is square with side map.size; GridCopy builds it that way.
                for (int j = 0; j < forest.map.size; j++)
                {
                    Case currentCase = forest.environment[i, j];
                        
                    //si la case actuelle a eté visitee et sans puit, on ajoute ses voisines non visitees en frontier.
                    if (currentCase.hasBeenVisited && !currentCase.hasPit){
                        // A cell next to two visited cells is added once, so each cell weighs once
                        // in the combinations.
                        foreach (var neighbour in (forest.GetNeighbours(i, j)))
                        {
                            if(!neighbour.hasBeenVisited && !frontier.Contains(neighbour)){
                                frontier.Add(neighbour);
                            }       
                        }
                    }
                }
            }

            //Creation des possibilites
            Possibilities possibilities = new Possibilities(frontier, forest.environment);         

            //la case qui a le moins de risque mortel et pas visitee
            var throwRock = false; //si la prob de trouver un monstre est superieur au 0.5 on prend 
            // Stays at (-1, -1) only if the frontier is empty; GetCase below would then index out
            // of range.
            var optimalPos = new int[]{-1,-1}; //la case optimale a prendre 
            // Starts at 1 with a <= test, so a frontier cell is always picked even when every pit
            // probability is 1.
            var optimalProb = 1f;           //proba d'avoir le puit dans la case optimale a prendre 

            //toutes les cases voisines non-visitees
            foreach (var neighbour in frontier){
                var currentPos = new int[]{neighbour.gridX, neighbour.gridY};

                //on filtre les possibilites avec la position courante
                var monsterPossibilities = possibilities.RemoveInaccuratePossibilities(currentPos, true);
                var pitPossibilities = possibilities.RemoveInaccuratePossibilities(currentPos, false);

                //calcul de probabilite
                neighbour.CalculateMonsterProb(monsterPossibilities);
                neighbour.CalculatePitProb(pitPossibilities);
                //si on a 0% de monstre et 0 % de puit on va dans cette case 
                if(neighbour.monsterProb == 0 && neighbour.pitProb == 0){
                    optimalPos[0] = neighbour.gridX;
                    optimalPos[1] = neighbour.gridY; //on prend cette position
                    return ("move", optimalPos, throwRock); //on fait cette action
                }
                // Ties go to the last cell seen, because of <=. Only pit risk ranks cells; monster
                // risk only decides the rock.
                if (neighbour.pitProb <= optimalProb){
                    optimalPos[0] = neighbour.gridX;
                    optimalPos[1] = neighbour.gridY; //on initialise la case idal
                    optimalProb = neighbour.pitProb; //on actualise la proba
                }
            }

            //une case est plus optimal que les autres donc on renvoi cette action et cette case 
            if (forest.GetCase(optimalPos[0], optimalPos[1]).monsterProb >= 0.5)
            {
                throwRock = true;
            }
            return ("move", optimalPos, throwRock);
         }

        /// <summary>
        /// getter de la position de l'agent 
        /// </summary>
        /// <returns>la position de l'agent </returns>
        public int[] GetPosition()
        {
            // Returns a copy so callers cannot move the agent by writing into the array.
            return new int[2] { position[0], position[1] };

        }


    }
}
