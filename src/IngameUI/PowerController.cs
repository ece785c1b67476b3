/*
 * Shows the player's bullet power level as localized "txt_power_x" text. Start writes the label
 * once, then refreshes it every 0.1 s for the first 2 s until CancelUpdateText stops the repeat.
 * In special mode the text is red.
 */
using UnityEngine;
using UnityEngine.UI;
using Localization;

public class PowerController : SingletonGame<PowerController>
{
    public Text mesh;
    PlayerController playerCtrl;

    public int levelPower;
    void Awake()
    {
        // Looked up once here; GetPower reads it on every refresh.
        playerCtrl = FindObjectOfType<PlayerController>();
    }

    void Start()
    {
        if (ItemManager.isSpecialMode)
        {
            mesh.color = Color.red;
        }
        UpdateLevelText(GetPower());

        InvokeRepeating("UpdateText", 0, 0.1f);
        Invoke("CancelUpdateText", 2);
    }

    public void CancelUpdateText()
    {
        CancelInvoke("UpdateText");
    }

    public void UpdateText()
    {
        UpdateLevelText(GetPower());
    }

    /// <summary>
    /// Returns the localized super label when the player is super, or the max title at the ship's
    /// level cap. Otherwise it returns the one-based level, so levelBull 4 shows "5". It also
    /// caches levelBull in levelPower.
    /// </summary>
    public string GetPower()
    {
        levelPower = playerCtrl.levelBull;
        if (playerCtrl.super)
            return TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_smax");
        // The cap is MAX_LEVEL plus a stored limit bonus keyed by ship type. In full-skill PvP,
        // LEVEL_SUPER also counts as max.
        if (playerCtrl.levelBull == PlayerController.MAX_LEVEL + DecodeData.Get(GAMESTATE.LIMIT_POWER + (Player.Instance.GetTypeShip() + 1), 0) ||
            (ItemManager.isPvpFullSkill && playerCtrl.levelBull == PlayerController.LEVEL_SUPER))
            return TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.title_max);
        return (playerCtrl.levelBull + 1) + "";
    }

 

    void UpdateLevelText(System.Object value)
    {
        if (mesh != null)
        {
            mesh.text = TSingleton<LocalizationManager>.Instance.GetLocalizedValue("txt_power_x",value);
        }
    }
}
