/*
 * Fills one endless-mode leaderboard row from GAMESTATE.ENDLESS, picking the entry by rank and
 * showing its name, best wave, avatar, flag and a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Endless : MonoBehaviour
{
    public UserEndless thisUser;

    public int rank;
    public Text time, highWave, name;
    public Image avatar, Flag;
    void Start()
    {
        // rank is 1-based, so rank 1 reads entry 0.
        thisUser = GAMESTATE.ENDLESS[rank-1];
        name.text = thisUser.name;
        highWave.text = thisUser.hightWave.ToString();
        Singleton<FBAvatarDownloader>.Instance.DownloadAvatar(avatar, thisUser.id);
        time.text = ReturnTime(thisUser.Second);
        Flag.sprite = TSingleton<FlagManager>.Instance.GetCountryFlag(thisUser.idCountry);
    }

    /// <summary>
    /// end minus now equals the given seconds, so 3725 gives "1:02:05"; the Hours field leaves out
    /// whole days.
    /// </summary>
    public string ReturnTime(int second)
    {
        DateTime now = Singleton<TimeFromToGoogle>.Instance.Now();
        DateTime end = now.AddSeconds(second);

        TimeSpan difference = end - now;
        return string.Format("{0}:{1:D2}:{2:D2}",
         difference.Hours, difference.Minutes, difference.Seconds);
    }
}
