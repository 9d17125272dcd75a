using System.Collections.Generic;
using UnityEngine;
using System;

namespace PremierTest
{
    /// <summary>
    /// Grid holds the real map: it creates the cases and places portal, monsters, pits and their
    /// clues.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        //initialisation des variable pour les sprites de case en fonction des états de la case.
        public Sprite agentSprite;
        public Sprite monsterSprite;
        public Sprite pitSprite;
        public Sprite smellSprite;
        public Sprite windSprite;
        public Sprite portalSprite;
        public Sprite emptySprite;
        public Sprite notVisibleSprite;
        public Sprite smellAndWindSprite;
        public Sprite deadMonsterSprite;
        public Sprite pitAndMonsterSprite;
        public Sprite pitAndDeadMonsterSprite;

        //taille de la grille
        public UnityEngine.Vector2Int gridSize = new UnityEngine.Vector2Int(3, 3);
        public int size = 3;
        public float monsterSpawnProbability = 0.1f;
        public float pitSpawnProbability = 0.1f;

        //agent de la grille
        public Agent agent;

        //la taille de la case
        public float caseRadius;

        //la case du monde principal 
        public Case[,] environment;

        private float caseDiameter;
        private int gridSizeX;
        private int gridSizeY;

        public void Start()
        {
            // Always starts at 3 whatever the inspector sets.
            size = 3;
            SetSize();
            CreateGrid();
        }

        /// <summary>
        /// set les tailles des cases 
        /// </summary>
        private void SetSize()
        {
            caseDiameter = caseRadius * 2;
            gridSizeX = size;
            gridSizeY = size;
        }

        private void CreateGrid()
        {
            Vector2 center = new Vector2(0f, 0f);
            environment = new Case[gridSizeX, gridSizeY];
            // The vector is multiplied first, then divided as a float: 3 gives -1.5.
            Vector2 topLeft = center + Vector2.right * -gridSizeX / 2 + Vector2.up * gridSizeY / 2;
            for (int i = 0; i < gridSizeX; i++)
            {
                for (int j = 0; j < gridSizeY; j++)
                {
                    Vector2 pos = topLeft + Vector2.right * (i * caseDiameter + caseRadius) - Vector2.up * (j * caseDiameter + caseRadius);
                    environment[i, j] = new Case(pos, monsterSpawnProbability, pitSpawnProbability, i, j, monsterSprite, pitSprite, smellSprite, windSprite, portalSprite, emptySprite, notVisibleSprite, smellAndWindSprite, deadMonsterSprite, pitAndMonsterSprite, pitAndDeadMonsterSprite);
                }
            }

            SpawnStuff();

        }

        public List<Case> GetNeighbours(int i, int j)
        {
            Case caseInstance = environment[i, j]; // Shouldn't be accessing instance
            List<Case> neighbours = new List<Case>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    // |x|+|y| == 2 only for diagonals; with x,y != (0,0) below this leaves the
                    // four orthogonal cells.
                    if (Math.Abs(x) + Math.Abs(y) != 2) //On donne les cases adjacentes uniquement (pas les diagonales)
                    {
                        if (x != 0 || y != 0)
                        {
                            int checkX = caseInstance.gridX + x;
                            int checkY = caseInstance.gridY + y;

                            //on check avec la taille du monde pour ne pas inclure les cases en overflow!
                            if (checkX >= 0 && checkX < size && checkY >= 0 && checkY < size)
                            {
                                neighbours.Add(environment[checkX, checkY]);
                            }
                        }
                    }
                }
            }
            return neighbours;
        }

        //methode qui renvoi la case d'une position donnee 
        public Case CaseFromPoint(Vector2 position)
        {
            // Inverse of CreateGrid's layout: it starts at gridSize / 2 from the center, steps by
            // caseDiameter and goes down as j grows; the clamp keeps the index in range.
            float percentX = (position.x + gridSize.x / 2f) / (gridSize.x * caseDiameter);
            float percentY = (gridSize.y / 2f - position.y) / (gridSize.y * caseDiameter);
            percentX = Mathf.Clamp01(percentX);
            percentY = Mathf.Clamp01(percentY);

            int x = Mathf.RoundToInt((gridSize.x - 1) * percentX);
            int y = Mathf.RoundToInt((gridSize.y - 1) * percentY);


            return environment[x, y];

        }

        /// <summary>
        /// Spawn du monstre, puit,.. isntance d'une map
        /// </summary>
        public void SpawnStuff()
        {
            //On commence par spawn un portal sur une case afin de connaitre son emplacement dans la map
            SpawnPortal();
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    // On ajoute les monstre, puits et les indices autour en fonction des probabilités 
                    environment[i, j].SpawnMonster();
                    environment[i, j].SpawnPit();
                    environment[i, j].neighbours = GetNeighbours(i, j);
                    List<Case> neighbours = environment[i, j].neighbours;
                    if (environment[i, j].hasMonster)
                    {
                        foreach (var neighbour in neighbours)
                        {
                            neighbour.SpawnSmell();
                        }
                    }
                    if (environment[i, j].hasPit)
                    {
                        foreach (var neighbour in neighbours)
                        {
                            neighbour.SpawnWind();
                        }
                    }
                }
            }
        }

        // on créé le portail en fonction de la taille de la map
        public void SpawnPortal()
        {
            // Loops until it finds a cell other than (0,0); a 1x1 map would never leave the loop.
            System.Random random = new System.Random();
            int portalX = random.Next(0, size);
            int portalY = random.Next(0, size);
            // isn't (0,0) as it is the agents starting position
            while (portalX == 0 && portalY == 0)
            {
                portalX = random.Next(0, size);
                portalY = random.Next(0, size);
            }

            environment[portalX, portalY].SpawnPortal();
        }

        /// <summary>
        /// Recuperer les position de la case dans la grille 
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int[] GetCoordinatesFromPosition(int pos){ 
            // Row-major index to (col, row): with size 3, index 7 gives (1, 2).
            var col = pos % size;
            var row = (pos - col) / size;
            return new int[] { col, row };
        }

        /// <summary>
        /// methode qui permet d'avoir la case de la map via les co-ordonees
        /// </summary>
        /// <param name="i"> x </param>
        /// <param name="j"> y </param>
        /// <returns> la case de la map </returns>
        public Case GetCase(int i, int j)
        {
            return environment[i, j];
        }

        /// <summary>
        /// generer une nouvelle map en supprimant precedentes et en creant une plus grande 
        /// </summary>
        /// <param name="newsize"></param>
        public void GenerateNewMap(int newsize)
        {
            // Grows gridSize by one each time, so it matches size only if the two began equal.
            gridSize += UnityEngine.Vector2Int.one;
            size = newsize;
            SetSize();
            // Only the sprite objects are destroyed; the old Case instances are dropped.
            foreach (Case c in environment)
            {
                c.DestroySprite();
            }
            environment = null;
            CreateGrid();
        }
    }
}
