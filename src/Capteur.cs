using UnityEngine;

namespace PremierTest
{
    /// <summary>
    /// Capteur gives read access to the game's real Grid.
    /// </summary>
    public class Capteur : MonoBehaviour
    {
        public Grid map;
        /// <summary>
        /// MonoBehaviours are made by Unity through AddComponent, not by a constructor; map is
        /// normally given through UpdateMap or the inspector.
        /// </summary>
        public Capteur(Grid m)
        {
            map = m;
        }

        /// <summary>
        /// mettre a jour map
        /// </summary>
        /// <param name="m"></param>
        public void UpdateMap(Grid m)
        {
            map = m;
        }

        /// <summary>
        /// methode pour recuperer la map actuelle
        /// </summary>
        /// <returns>map du jeu </returns>
        public Grid GetMap()
        {
            return map;
        }

        /// <summary>
        /// methode pour avoir la case actuelle
        /// </summary>
        /// <param name="pos"> Position ou il se situe</param>
        /// <returns>case a lpoition</returns>
        public Case LookAtPosition(int[] pos)
        {
            // No bounds check; pos must lie inside the grid.
            return map.GetCase(pos[0], pos[1]);
        }
    }
}
