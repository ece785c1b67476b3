using UnityEngine;

// The boosters dialog shown before a level.
public class DialogItemManager : MonoBehaviour
{
    // Set when a level is started from the dialog, with the boosters it chose.
    public static bool check;
}
