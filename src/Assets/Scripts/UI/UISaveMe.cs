/*
 * OnEnable prices the offer and restarts the countdown each time the panel opens. Update then
 * counts down in scaled time, and at zero it takes the skip path itself. StopCountDown and
 * ResumeCountDown freeze and continue the timer. ClickSkip stops it, hides the offer and opens the
 * endless or lose screen.
 */
using UnityEngine;
using UnityEngine.UI;

// The revive offer shown when the ship is destroyed: revive with gold, crystal or a video (the buttons go to
// UIGameplay's ClickRelife*), or skip. Unanswered, the offer runs out after the countdown and the run ends.
public class UISaveMe : MonoBehaviour
{
    public static UISaveMe instance;

    public Text txtCountDown;
    public Text txtGoldCost;
    public Button btnSkip;

    public float timeCountDown = 5f;
    public int goldCost = 2000;

    float timeRemain;
    bool isCountDown;

    public int GoldCost
    {
        get { return goldCost; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        btnSkip.onClick.AddListener(ClickSkip);
    }

    void OnEnable()
    {
        int cost = GoldCost;
        // A death to a campaign boss (dieByBossCampaign from 1) reads its price at index boss
        // minus one, so boss 2 reads element 1; 0 keeps goldCost.
        if (GameManager.Instance.dieByBossCampaign != 0)
        {
            cost = UIGameplay.reviveGoldBoss[GameManager.Instance.dieByBossCampaign - 1];
        }
        txtGoldCost.text = cost.ToString("n0");
        timeRemain = timeCountDown;
        isCountDown = true;
        ShowCountDown();
    }

    void Update()
    {
        if (!isCountDown)
        {
            return;
        }
        timeRemain -= Time.deltaTime;
        if (timeRemain <= 0f)
        {
            // Clamped so that a long last frame cannot show a negative count, such as -1 from
            // -1.5.
            timeRemain = 0f;
            ShowCountDown();
            ClickSkip();
            return;
        }
        ShowCountDown();
    }

    void ShowCountDown()
    {
        // Rounds up, so 4.2 seconds left shows 5 and the text reads 0 only when time is out.
        txtCountDown.text = Mathf.CeilToInt(timeRemain).ToString();
    }

    public void StopCountDown()
    {
        isCountDown = false;
    }

    public void ResumeCountDown()
    {
        isCountDown = true;
    }

    public void ClickSkip()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        isCountDown = false;
        UIGameplay.instance.HideSaveMe();
        if (GameManager.Instance.endless)
        {
            GameManager.Instance.ShowEndLess();
        }
        else
        {
            GameManager.Instance.ShowLose();
        }
    }
}
