using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace PremierTest
{
    /// <summary>
    /// Lists every true/false assignment of hazards on the frontier, for Case to weigh into
    /// probabilities.
    /// </summary>
    public class Possibilities
    {
        //assignation d'une grille map pour parler des probabilites d'apparition du monstre et puit 
        public Case[,] map;
        public double monsterSpawnProbability;
        public double pitSpawnProbability;

        //cases autour de l'agent qui seront examines 
        public List<Case> frontier;

        public List<Possibility> allPossibilities = new List<Possibility>();
        public List<Possibility> monsterPossibilities = new List<Possibility>();
        public Dictionary<int[], float[]> probabilities = new Dictionary<int[], float[]>();

        /// <summary>
        /// constructor de possibilities
        /// </summary>
        /// <param name="_frontier">les cases voisines </param>
        /// <param name="_map">la map</param>
        public Possibilities(List<Case> _frontier, Case[,] _map)
        {
            
            frontier = _frontier;
            map = _map;
            // Assumes map holds at least (0,0) and that one probability applies to every cell.
            monsterSpawnProbability = map[0, 0].monsterSpawnProbability;
            pitSpawnProbability = map[0, 0].pitSpawnProbability;
            
            GenerateAllCombinations();
        }

   
        /// <summary>
        /// generer toutes les combiantions de possibilites (utilse le RecursiveGeneration)
        /// </summary>
        public void GenerateAllCombinations()
        {
            Dictionary<int[], bool> emptyCombinations = new Dictionary<int[], bool>();
            int n = frontier.Count;
            RecursiveGeneration(emptyCombinations, n);
        }

        // technique naive pour generer les combinaisons de positions 
        public void RecursiveGeneration(Dictionary<int[], bool> currentCombination, int n)
        {
            // Depth equals entries so far, so frontier[k] is the next cell to assign; an empty
            // frontier gives one empty combination.
            int k = currentCombination.Count;
            if (currentCombination.Count == n)
            {                
                allPossibilities.Add(new Possibility(frontier, map, currentCombination));
                
                return;
            }

            // Copies, so the true and false branches do not share a dictionary.
            Dictionary<int[], bool> firstCombination = new Dictionary<int[], bool>(currentCombination);
            Dictionary<int[], bool> secondCombination = new Dictionary<int[], bool>(currentCombination);

            // A fresh array for each key, so duplicate frontier cells do not collide as dictionary
            // keys.
            int[] pos = new int[2] { frontier[k].gridX, frontier[k].gridY };

            firstCombination.Add(pos, true);
            secondCombination.Add(pos, false);

            RecursiveGeneration(firstCombination, n);
            RecursiveGeneration(secondCombination, n);
        }


        //generation d'une possibilite en fonction d'une list de bool  
        public Possibility GeneratePossibility(List<bool> listBool, int n)
        {
            var combination = new Dictionary<int[], bool>();
            for (int i = 0; i < n; i++)
            {
                int[] pos = new int[2] { frontier[i].gridX, frontier[i].gridY };
                combination.Add(pos, listBool[i]);
            }
            return new Possibility(frontier, map, combination);
        }

        /// <summary>
        /// Filtrer les cases selon leur position de leur voisin. (utilise les combinations de possiblitees les chekers de position défini..
        /// si une case est monstrueuse ET que la case n'a pas de odeur on filtre la case et si la case est puissantes ET que la case n'as pas vent on filtre la case)
        /// </summary>
        /// <param name="pos">position de la case selectionnee </param>
        /// <param name="removeInaccurateMonsters">boolean pour dire on filtre pour recherche monstre (true) ou puit (false)</param>
        /// <returns>list de possibilites filtres</returns>
        public List<Possibility> RemoveInaccuratePossibilities(int[] pos, bool removeInaccurateMonsters)
        {
            // Indexes allPossibilities while removing from the copy; walking backwards keeps the
            // two indices aligned.
            List <Possibility> filteredPossibilities = new(allPossibilities);
            for (int i = (filteredPossibilities.Count - 1); i >= 0; i--)
            {
                if (removeInaccurateMonsters)
                {
                    if (!allPossibilities[i].CheckMonsterValidity(map, pos))
                    {
                        filteredPossibilities.RemoveAt(i);
                    }
                }
                else
                {
                    if (!allPossibilities[i].CheckPitValidity(map, pos))
                    {
                        filteredPossibilities.RemoveAt(i);
                    }
                }
            }

            return filteredPossibilities;
        }

    }
}
