using System.Collections.Generic;
using UnityEngine;

namespace PremierTest
{
    /// <summary>
    /// class avec la map associe a l'agent pour representer les cases non visitee 
    /// (pas besoin de header monobehavoir car map se replique lorsque l'agent marche) 
    /// </summary>
    public class GridCopy
    {
        public Grid map;
        public Case[,] environment;

        //environment probabilities 
        public float monsterSpawnProbability;
        public float pitSpawnProbability;

        public GridCopy(Grid _map)
        {
            map = _map;
            // Spawn probabilities are read from cell (0,0), so they assume one value for the whole
            // map.
            monsterSpawnProbability = map.environment[0, 0].monsterSpawnProbability;
            pitSpawnProbability = map.environment[0, 0].pitSpawnProbability;
            
            CreateGrid();
        }

        private void CreateGrid()
        {
            environment = new Case[map.size, map.size];
            for (int i = 0; i < map.size; i++)
            {
                for (int j = 0; j < map.size; j++)
                {
                    // Every copied cell starts with all flags false; visits set them as the agent
                    // moves.
                    environment[i, j] = new Case(i, j, monsterSpawnProbability, pitSpawnProbability);
                }
            }
        }

        //copy method from grid (pourrait etre une classe mere pour par raport a la methode GenerateNewMap)
        //generer les cases voisine d'une case cible de la grille de l'agent 
        public List<Case> GetNeighbours(int i, int j)
        {
            Case caseInstance = environment[i, j]; // Shouldn't be accessing instance
            List<Case> neighbours = new List<Case>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (Mathf.Abs(x) + Mathf.Abs(y) != 2) //On donne les cases adjacentes uniquement (pas les diagonales)
                    {
                        if (x != 0 || y != 0)
                        {
                            int checkX = caseInstance.gridX + x;
                            int checkY = caseInstance.gridY + y;

                            //on check avec la taille du monde pour ne pas inclure les cases en overflow!
                            if (checkX >= 0 && checkX < map.size && checkY >= 0 && checkY < map.size)
                            {
                                neighbours.Add(environment[checkX, checkY]);
                            }
                        }
                    }
                }
            }
            return neighbours;
        }
        public Case GetCase(int i, int j)
        {
            return environment[i, j];
        }

    }
}
