/*
 * Loads the scene named "Tournament" when its OnTournamentClick handler is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FiBTournament
{
    public class HomeManager : MonoBehaviour
    {
        public void OnTournamentClick()
        {
            SceneManager.LoadScene("Tournament");
        }
    }
}
