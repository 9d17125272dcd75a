using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


namespace PremierTest
{
    // Classe qui hérite du monobehavior pour principalement gérer l'affichage de la case
    public class Case : MonoBehaviour
    {
        // current position of the case in the grid
        public UnityEngine.Vector2 position;

        // initialisation des sprites, chaque sprite sera un changement d'état d'une case. (par exemple la case remplie par un pit)
        private Sprite _monsterSprite;
        private Sprite _pitSprite;
        private Sprite _smellSprite;
        private Sprite _windSprite;
        private Sprite _portalSprite;
        private Sprite _emptySprite;
        private Sprite _notVisibleSprite;
        private Sprite _smellAndWindSprite;
        private Sprite _deadMonsterSprite;
        private Sprite _pitAndMonsterSprite;
        private Sprite _pitAndDeadMonsterSprite;

        // initialisation des probabilitées de faire apparaitre un monster ou un pit
        public float monsterSpawnProbability;
        public float pitSpawnProbability;

        //initialisation des booléens qui informeront l'agent de la situation actuelle
        public bool isVisited;
        public bool hasPortal;
        public bool hasPit;
        public bool hasMonster;
        public bool hasWind;
        public bool hasSmell;
        public bool hasBeenVisited;
        public bool hasBeenShot;
        public bool hasDeadMonster; // booléen d'action

        //initialisation des valeurs nécéssaires pour les prédictions de cases. ici MonsterProb représentera si le monster a 50% chance d'apparaitre. 
        public int pitRisk;
        public int monsterRisk;
        public float monsterProb;
        public float pitProb;

        //component lié à la case
        private static System.Random random;
        private GameObject visibleCase;


        //grille associée à la case
        public int gridX;
        public int gridY;

        // liste des cases voisines
        public List<Case> neighbours;

        /// <summary>
        /// Light constructor for the agent's copy: no sprites and no GameObject, so the display
        /// methods need the other constructor.
        /// </summary>
        public Case(int _gridX, int _gridY, float probaM, float probaP)
        {
            gridX = _gridX;
            gridY = _gridY;
            monsterSpawnProbability = probaM; 
            pitSpawnProbability = probaP;
        }

        /// <summary>
        /// Display constructor used by Grid: it creates a GameObject with a renderer, and the start
        /// cell (0,0) is shown as empty from the beginning.
        /// </summary>
        public Case(UnityEngine.Vector2 pos, float probaM, float probaP, int _gridX, int _gridY, Sprite monsterSprite, Sprite pitSprite, Sprite smellSprite, Sprite windSprite, Sprite portalSprite, Sprite emptySprite, Sprite notVisibleSprite, Sprite smellAndWindSprite, Sprite deadMonsterSprite, Sprite pitAndMonsterSprite, Sprite pitAndDeadMonsterSprite)
        {
            _monsterSprite = monsterSprite;
            _pitSprite = pitSprite;
            _smellSprite = smellSprite;
            _windSprite = windSprite;
            _portalSprite = portalSprite;
            _emptySprite = emptySprite;
            _notVisibleSprite = notVisibleSprite;
            _smellAndWindSprite = smellAndWindSprite;
            _deadMonsterSprite = deadMonsterSprite;
            _pitAndMonsterSprite = pitAndMonsterSprite;
            _pitAndDeadMonsterSprite = pitAndDeadMonsterSprite;
            position = pos;

            monsterSpawnProbability = probaM; 
            pitSpawnProbability = probaP;
            gridX = _gridX;
            gridY = _gridY;
            // random is static, so every new display Case replaces the one generator that all
            // cases share.
            random = new System.Random();
            if (visibleCase == null)
            {
                visibleCase = new GameObject();
            }
            // Every tile object gets this tag.
            visibleCase.tag = "Something";
            visibleCase.transform.position = new Vector2(gridX, gridY);
            visibleCase.AddComponent<SpriteRenderer>();
            SpriteRenderer spriteRenderer = visibleCase.GetComponent<SpriteRenderer>();
            if(gridX == 0 && gridY == 0)
                spriteRenderer.sprite = _emptySprite;
            else 
                spriteRenderer.sprite = _notVisibleSprite; 


        }


        //fonction appelée lorque l'agent visite la case,
        //c'est à dire changer la case si elle a été complétée, afin de voir les endroits qu'il a déjà visité. 
        public void BeVisible(){
            // A cell with both pit and monster draws PitAndMonster, one with a monster alone
            // draws Monster.
            if (hasMonster){
                if (hasPit){
                CreateObject("PitAndMonster");
                }
                else{
                CreateObject("Monster");
                }
            }
            else if (hasPit){
                CreateObject("Pit");
            }
            else if (hasPortal){
                CreateObject("Portal");
            }
            else if (hasSmell){
                if (hasWind){
                    CreateObject("SmellAndWind");
                }
                else{
                    CreateObject("Smell");
                }
            }
            else if (hasWind){
                CreateObject("Wind");
            }
            else{
                CreateObject("Nothing");
            }
            // Set here as well as by Effecteur.Move, so the real grid counts the cell as visited
            // even when BeVisible is called elsewhere.
            hasBeenVisited = true;
        }


        //choix du sprite en fonction de ce qui a été fait avec la case
        
        public void CreateObject(string content)
        {
            // The light constructor never makes visibleCase, so the object and renderer are
            // created lazily here.
            if (visibleCase == null)
            {
                visibleCase = new GameObject();
            }
            if (visibleCase.GetComponent<SpriteRenderer>() == null)
            {
                visibleCase.AddComponent<SpriteRenderer>();
            }
            SpriteRenderer spriteRenderer = visibleCase.GetComponent<SpriteRenderer>();
            // Unknown content strings leave the sprite unchanged; the dead-monster sprites are
            // only set in KillMonster.
            switch (content)
            {
                case "Smell":
                    spriteRenderer.sprite = _smellSprite;
                    break;
                case "Wind":
                    spriteRenderer.sprite = _windSprite;
                    break;
                case "SmellAndWind":
                    spriteRenderer.sprite = _smellAndWindSprite;
                    break;
                case "PitAndMonster":
                    spriteRenderer.sprite = _pitAndMonsterSprite;
                    break;
                case "Monster":
                    spriteRenderer.sprite = _monsterSprite;
                    break;
                case "Pit":
                    spriteRenderer.sprite = _pitSprite;
                    break;
                case "Portal":
                    spriteRenderer.sprite = _portalSprite;
                    break;
                case "Nothing":
                    spriteRenderer.sprite = _emptySprite;
                    break;
            }
            // Coordinates are joined with no separator, so (1,12) and (11,2) get the same name.
            visibleCase.name = "Case " + gridX + gridY;
        }

            internal void DestroySprite()
        {
            Destroy(visibleCase);
        }

        //spawn un monstre (random pour le placer dans la case)
        public void SpawnMonster()
        {
            
            if(gridX == 0 && gridY == 0)
                return; //on ne peut pas spawn de monstre ni de puit sur la case de départ
            // si la case a deja un monstre ou le portail, on ne fait rien
            if (hasMonster || hasPortal)
                return;
            // random.Next(100) gives 0 to 99 and < leaves the bound out, so p = 0.1 gives 10
            // chances in 100, and p = 0 never spawns.
            if (random.Next(100) < monsterSpawnProbability * 100)
            {
                hasMonster = true;
            }   
        }

        //tue le monstre (update sprite)
        public void KillMonster(Agent agent)
        {
            // Only the sprite and hasDeadMonster change; hasMonster stays true.
            if (hasMonster)
            {
                hasDeadMonster = true;
                SpriteRenderer spriteRenderer = visibleCase.GetComponent<SpriteRenderer>();
                if (hasPit)
                {
                    spriteRenderer.sprite = _pitAndDeadMonsterSprite;
                }
                else
                {
                    spriteRenderer.sprite = _deadMonsterSprite;
                }
            }
        }

        //spawn un puit (random pour le placer dans la case)
        public void SpawnPit()
        {

            if (gridX == 0 && gridY == 0)
                return; //on ne peut pas spawn de monstre ni de puit sur la case de départ
            // si la case a deja le portail ou un puit, on ne fait rien
            if (hasPortal || hasPit)
                return;
            // Same roll as the monster: pitSpawnProbability 0.1 gives 10/100.
            if (random.Next(100) < pitSpawnProbability * 100)
            {
                hasPit = true;

            }
        }

        //spawn du portal (fait dans grid afin de spawn le portail sur une case unique par instance de map)
        public void SpawnPortal()
        {
            hasPortal = true;
        }

        //spawn de la smell (fait dans grid afin de spawn les smell autour du monstre)
        public void SpawnSmell()
        {
            hasSmell = true;
        }

        //spawn du vent (fait dans grid afin de spawn les vents autour du puit)
        public void SpawnWind()
        {
            hasWind = true;
        }

    
        /// <summary>
        /// Calcule de probabilité de presence de monster dans la case 
        /// </summary>
        /// <param name="possibilities">les possibilites filtres </param>
        public void CalculateMonsterProb(List<Possibility> possibilities){
            // Prior weights of the combinations that put a monster here, and of those that do not.
            float monsterWeight = 0;
            float noMonsterWeight = 0;
            foreach(Possibility p in possibilities){
                //on check si le combinaison dit qu'il y a un monstre dans la case sinon on va dans l'autre liste des opposees 
                bool isMonster = false;
                int[] pos = new int[2] { gridX, gridY }; 
                // int[] keys compare by reference, so the cell is found by comparing coordinates;
                // the last match wins.
                foreach (int[] key in p.combination.Keys)
                {
                    if (key[0] == pos[0] && key[1] == pos[1])
                    {
                        isMonster = p.combination[key];
                    }
                }
                // on ajoute cette prob a monsterWeight si la case a le monstre
                if (isMonster){
                    monsterWeight += p.CalculateMonsterProbability();
                    continue;
                }
                //on ajoute cette prob a noMonsterWeight si la case n'a pas le monstre
                noMonsterWeight += p.CalculateMonsterProbability();
            }

            //on calul la proba que la case soit monstrueuse ou non 
            float alpha = 1 / (monsterWeight + noMonsterWeight);
            monsterProb = alpha * monsterWeight;
        }

        /// <summary>
        /// Calcule de probabilité de presence de puit dans la case 
        /// </summary>
        /// <param name="possibilities">les possibilites filtres </param>
        public void CalculatePitProb(List<Possibility> possibilities){
            float pitWeight = 0;
            float noPitWeight = 0;
            foreach(Possibility p in possibilities){
                //on check si le combinaison dit qu'il y a un puit dans la case sinon on va dans l'autre liste des opposees 
                bool isPit = false;
                int[] pos = new int[2] { gridX, gridY };
                foreach (int[] key in p.combination.Keys)
                {
                    if (key[0] == pos[0] && key[1] == pos[1])
                    {
                        isPit = p.combination[key];
                    }
                }
                // on ajoute cette prob a pitWeight si la case a le puit
                if (isPit){ 
                    pitWeight += p.CalculatePitProbability();
                    continue;
                }
                //on ajoute cette prob a noPitWeight si la case n'a pas le puit
                noPitWeight += p.CalculatePitProbability();
            }

            //on calul la proba que la case contient un puit ou non 
            float alpha = 1 / (pitWeight + noPitWeight);
            pitProb = alpha * pitWeight;
        }
    }
}
