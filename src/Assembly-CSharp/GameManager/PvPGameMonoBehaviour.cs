using UnityEngine;

// The game scene's part in a PvP match, as PvPRoomMonoBehaviour is the waiting room's: the one that is enabled is the
// Current one, that the match's flow reaches; none is while the scene has none enabled.
public abstract class PvPGameMonoBehaviour : MonoBehaviour
{
    public static PvPGameMonoBehaviour Current { get; private set; }

    public virtual void OnEnable()
    {
        Current = this;
    }

    public virtual void OnDisable()
    {
        // This check stops an older object being disabled from clearing a newer Current set by a
        // later OnEnable.
        if (Current == this)
        {
            Current = null;
        }
    }
}
