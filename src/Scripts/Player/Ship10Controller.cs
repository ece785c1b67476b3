using UnityEngine;

// The skill and spare life of ship 10. Every timeCooldownSkill seconds its skill (skillShip10, whose bullets go
// through enemies) comes out with its protecting balls (tag "protect10") for timeSkill seconds; an enemy that meets a
// ball spends it, and the skill ends with its last ball. A hit takes the skill down; the first one, the spare life.
public class Ship10Controller : MonoBehaviour
{
    public GameObject skillShip10;
    public Animator animShip10;
    public GameObject[] ballShip10;

    public bool isRelife;
    public int countBall;

    public float timeCooldownSkill = 10f;
    public float timeSkill = 5f;

    private bool isRunSkill;
    private bool isSkill;
    private float timeNext;

    void OnEnable()
    {
        ReStartSkill();
    }

    void OnDisable()
    {
        StopSkill();
        DisableSkill();
    }

    void Update()
    {
        if (!isRunSkill || GameManager.state != GameManager.State.Playing)
        {
            return;
        }
        timeNext -= Time.deltaTime;
        if (timeNext > 0)
        {
            return;
        }
        if (isSkill)
        {
            DisableSkill();
        }
        else
        {
            ActiveSkill();
            timeNext = timeSkill;
        }
    }

    void ActiveSkill()
    {
        isSkill = true;
        if (skillShip10 != null)
        {
            skillShip10.SetActive(true);
        }
        for (int i = 0; i < ballShip10.Length; i++)
        {
            ballShip10[i].SetActive(true);
        }
        countBall = ballShip10.Length;
    }

    // The ship goes on with its spare life used up.
    public void ChangeLife()
    {
        isRelife = true;
    }

    // The skill and its balls put away; the next one comes after the cooldown.
    public void DisableSkill()
    {
        if (isSkill)
        {
            timeNext = timeCooldownSkill;
        }
        isSkill = false;
        if (skillShip10 != null)
        {
            skillShip10.SetActive(false);
        }
        for (int i = 0; i < ballShip10.Length; i++)
        {
            ballShip10[i].SetActive(false);
        }
        countBall = 0;
    }

    public void StopSkill()
    {
        isRunSkill = false;
    }

    public void ReStartSkill()
    {
        isRunSkill = true;
        timeNext = timeCooldownSkill;
    }

    public void CheckBallState()
    {
        if (countBall <= 0)
        {
            DisableSkill();
        }
    }
}
