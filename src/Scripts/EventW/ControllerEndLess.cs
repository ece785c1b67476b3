/*
 * Activates the first N entries of listUser, N being GAMESTATE.ENDLESS's count.
 */
using UnityEngine;

public class ControllerEndLess : MonoBehaviour
{
    public GameObject[] listUser;
    void Start()
    {
        int count = GAMESTATE.ENDLESS.Count;
        for (int i = 0; i < count; i++)
        {
            listUser[i].SetActive(true);
        }
    }

   
}
