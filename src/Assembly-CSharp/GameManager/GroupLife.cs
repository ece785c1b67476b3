using UnityEngine;

// The lives left in endless and tournament play, one icon each: the first life icons show, the others hide.
public class GroupLife : MonoBehaviour
{
    public GameObject[] lifes;

    public void UpdateLife(int life)
    {
        for (int i = 0; i < lifes.Length; i++)
        {
            // A life count above the icon count shows every icon; zero or less shows none.
            lifes[i].SetActive(i < life);
        }
    }
}
