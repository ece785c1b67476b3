using UnityEngine;

// The player's sound and music settings (1 on, 0 off), kept in prefs.
public static class Context
{
    public static int soundSetting
    {
        get { return PlayerPrefs.GetInt("Sound", 1); }
        set { PlayerPrefs.SetInt("Sound", value); }
    }

    public static int musicSetting
    {
        get { return PlayerPrefs.GetInt("Music", 1); }
        set { PlayerPrefs.SetInt("Music", value); }
    }
}
