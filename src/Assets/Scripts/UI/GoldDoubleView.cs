using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The total gold shown on an end-of-level screen, counting up when it is doubled: by the x2 video (the gold of
// the level is given once more) or by the x2 gold subscription (the half shown first grows to the whole).
public class GoldDoubleView : Singleton<GoldDoubleView>
{
    public Text txtGold;

    public float timeRun = 1f;

    public void RunDouble()
    {
        int shown = int.Parse(txtGold.text, NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
        Run(shown, shown + GameManager.goldMake);
    }

    public void AutoRunDouble()
    {
        Run(GameManager.goldMake / 2, GameManager.goldMake);
    }

    void Run(int from, int to)
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_COIN);
        float value = from;
        DOTween.To(() => value, x =>
        {
            value = x;
            txtGold.text = ((int)value).ToString("n0");
        }, to, timeRun).OnComplete(() =>
        {
            txtGold.text = to.ToString("n0");
        });
    }
}
