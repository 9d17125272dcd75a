using System.Collections.Generic;
using UnityEngine;

namespace PremierTest
{
    /// <summary>
    /// Classe qui represente une possibilite 
    /// </summary>
    public class Possibility
    {
        public Case[,] map;

        public List<Case> frontier;
        public Dictionary<int[], bool> combination = new Dictionary<int[], bool>();

        /// <summary>
        /// Validite du monster & puit (ne sert plus a grand chose car on vérfie directement lors du filtrage de possibilites)
        /// </summary>
        public bool isMonsterValide;
        public bool isPitValide;

        //env probabilities
        public float monsterSpawnProbability;
        public float pitSpawnProbability;
        /// <summary>
        /// Constructor de possibilite
        /// </summary>
        /// <param name="_frontier">cases voisines</param>
        /// <param name="_map">map</param>
        /// <param name="_combination">la combinations de faux et de vrai pourles cases voisines</param>
        public Possibility(List<Case> _frontier, Case[,] _map, Dictionary<int[], bool> _combination)
        {
            frontier = _frontier;
            map = _map;
            combination = _combination;

            monsterSpawnProbability = map[0, 0].monsterSpawnProbability;
            pitSpawnProbability = map[0, 0].pitSpawnProbability;
        }

        public float CalculateMonsterProbability()
        {
            // Prior weight is a product over the cells. Example: p = 0.1 and two cells, one true
            // and one false, give 0.1 × 0.9 = 0.09.
            float prob = 1;
            foreach (var position in combination)
            {
                // Check if the case is a monster Or Not
                if (position.Value)
                {
                    prob *= monsterSpawnProbability;
                    continue;
                }
                prob *= 1 - monsterSpawnProbability;

            }
            return prob;
        }
        public float CalculatePitProbability()
        {
            float prob = 1;
            foreach (var position in combination)
            {
                // Check if the case is a Pit Or Not
                if (position.Value)
                {
                    prob *= pitSpawnProbability;
                    continue;
                }
                prob *= 1 - pitSpawnProbability;
            }
            return prob;
        }


        /// <summary>
        /// Methode utilisee pour vérifier la validiy du puit 
        /// </summary>
        /// <param name="map"> env modelise de l'agent </param>
        /// <param name="pos"> la position actuelle de l'Agent </param>
        /// <returns></returns>
        public bool CheckPitValidity(Case[,] map, int[] pos)
        {
            // pos is not used; the check covers every cell in the combination.
            foreach (var position in combination)
            {
                int[] cell = position.Key;

                // Check autour de la case pour le puit
                bool pitDetected = false;
                // A visited windy orthogonal neighbour with no other pit around it, in this
                // combination or in memory, leaves only this cell to hold its pit.
                if (cell[0] > 0 && map[cell[0] - 1, cell[1]].hasWind && map[cell[0] - 1, cell[1]].hasBeenVisited && !HazardAround(map, cell[0] - 1, cell[1], true))
                    pitDetected = true;
                if (cell[0] < (map.GetLength(0) - 1) && map[cell[0] + 1, cell[1]].hasWind && map[cell[0] + 1, cell[1]].hasBeenVisited && !HazardAround(map, cell[0] + 1, cell[1], true))
                    pitDetected = true;
                if (cell[1] > 0 && map[cell[0], cell[1] - 1].hasWind && map[cell[0], cell[1] - 1].hasBeenVisited && !HazardAround(map, cell[0], cell[1] - 1, true))
                    pitDetected = true;
                if (cell[1] < (map.GetLength(1) - 1) && map[cell[0], cell[1] + 1].hasWind && map[cell[0], cell[1] + 1].hasBeenVisited && !HazardAround(map, cell[0], cell[1] + 1, true))
                    pitDetected = true;

                // Such a neighbour forces a pit here; a false there rejects the combination.
                if (pitDetected && !position.Value)
                    return false;





                // Same test reversed: with no windy visited neighbour, a pit here rejects the
                // combination.
                bool shouldNotBePit = true;
                if (cell[0] > 0 && map[cell[0] - 1, cell[1]].hasWind && map[cell[0] - 1, cell[1]].hasBeenVisited)
                    shouldNotBePit = false;
                if (cell[0] < (map.GetLength(0) - 1) && map[cell[0] + 1, cell[1]].hasWind && map[cell[0] + 1, cell[1]].hasBeenVisited)
                    shouldNotBePit = false;
                if (cell[1] > 0 && map[cell[0], cell[1] - 1].hasWind && map[cell[0], cell[1] - 1].hasBeenVisited)
                    shouldNotBePit = false;
                if (cell[1] < (map.GetLength(1) - 1) && map[cell[0], cell[1] + 1].hasWind && map[cell[0], cell[1] + 1].hasBeenVisited)
                    shouldNotBePit = false;

                if (shouldNotBePit && position.Value)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Methode utilisee pour vérifier la valiity du monster 
        /// </summary>
        /// <param name="map"> env modelise de l'agent </param>
        /// <param name="pos"> la position actuelle de l'Agent </param>
        /// <returns></returns>
        public bool CheckMonsterValidity(Case[,] map, int[] pos)
        {
            foreach (var position in combination)
            {
                int[] cell = position.Key;

                // Check autour de la case pour le monstre
                bool monsterDetected = false;
                // Smell logic mirrors the pit checks: a visited smelly neighbour with no other monster
                // around it forces a monster here, and without one a monster is ruled out.
                if (cell[0] > 0 && map[cell[0] - 1, cell[1]].hasSmell && map[cell[0] - 1, cell[1]].hasBeenVisited && !HazardAround(map, cell[0] - 1, cell[1], false))
                    monsterDetected = true;
                if (cell[0] < (map.GetLength(0) - 1) && map[cell[0] + 1, cell[1]].hasSmell && map[cell[0] + 1, cell[1]].hasBeenVisited && !HazardAround(map, cell[0] + 1, cell[1], false))
                    monsterDetected = true;
                if (cell[1] > 0 && map[cell[0], cell[1] - 1].hasSmell && map[cell[0], cell[1] - 1].hasBeenVisited && !HazardAround(map, cell[0], cell[1] - 1, false))
                    monsterDetected = true;
                if (cell[1] < (map.GetLength(1) - 1) && map[cell[0], cell[1] + 1].hasSmell && map[cell[0], cell[1] + 1].hasBeenVisited && !HazardAround(map, cell[0], cell[1] + 1, false))
                    monsterDetected = true;

                if (monsterDetected && !position.Value)
                    return false;

                bool shouldNotBeMonster = true;
                if (cell[0] > 0 && map[cell[0] - 1, cell[1]].hasSmell && map[cell[0] - 1, cell[1]].hasBeenVisited)
                    shouldNotBeMonster = false;
                if (cell[0] < (map.GetLength(0) - 1) && map[cell[0] + 1, cell[1]].hasSmell && map[cell[0] + 1, cell[1]].hasBeenVisited)
                    shouldNotBeMonster = false;
                if (cell[1] > 0 && map[cell[0], cell[1] - 1].hasSmell && map[cell[0], cell[1] - 1].hasBeenVisited)
                    shouldNotBeMonster = false;
                if (cell[1] < (map.GetLength(1) - 1) && map[cell[0], cell[1] + 1].hasSmell && map[cell[0], cell[1] + 1].hasBeenVisited)
                    shouldNotBeMonster = false;

                if (shouldNotBeMonster && position.Value)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Vrai si une case voisine de (x, y) a un puit (ou un monstre) : vrai dans la combinaison ou deja connu dans la map
        /// </summary>
        private bool HazardAround(Case[,] map, int x, int y, bool pit)
        {
            foreach (var position in combination)
            {
                if (position.Value && Mathf.Abs(position.Key[0] - x) + Mathf.Abs(position.Key[1] - y) == 1)
                    return true;
            }
            foreach (Case c in map)
            {
                if ((pit ? c.hasPit : c.hasMonster) && Mathf.Abs(c.gridX - x) + Mathf.Abs(c.gridY - y) == 1)
                    return true;
            }
            return false;
        }
    }
}
