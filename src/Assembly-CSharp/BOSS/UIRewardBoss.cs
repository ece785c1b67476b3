/*
 * Shows one boss's reward and grants it once. CheckRewardBoss picks one of four widgets (gold,
 * crystal, normal chest, epic chest) from the boss index, writes the amount from the reward table
 * and stores the reward type. ClickClaimReward reads the viewed boss from OnlyBossTypeManager and
 * turns it into a table index. It grants that amount by the stored type, lists it through
 * UIRewardAll and writes a PlayerPrefs claim flag. CheckRewardBoss must run before a claim,
 * because the grant uses the type it stored.
 */
using UnityEngine;
using UnityEngine.UI;



public class UIRewardBoss : MonoBehaviour
{

    public GameObject objReward;
    public GameObject chestNormal;
    public Text txtNormal;
    public GameObject chestEpic;
    public Text txtEpic;
    public GameObject gold;
    public Text txtGold;
    public GameObject crystal;
    public Text txtCrystal;
    public Button btnClaimReward;
    /// <summary>
    /// Set by CheckRewardBoss and read by ClickClaimReward; a boss index with no matching case
    /// leaves the type from the previous call in place.
    /// </summary>
    TypeRewardBoss typeRewardBoss;

    /// <summary>
    /// Amounts by table index, 37 entries (0 to 36): gold entries hold coin counts (reward[0] is
    /// 1000, reward[4] is 2000) and the others hold item counts. The same number is both the label
    /// text and the amount granted, so editing an entry changes both.
    /// </summary>
    int[] reward = {
        1000,1,1,1,
        2000,1,1,1,
        3000,1,2,1,
        4000,1,2,1,
        5000,2,1,
        6000,2,3,
        1,1,1,1,1,1,
        1,3,1,1,1,1,1,1,1


    };

    /// <summary>
    /// Sets the claim button's state, then shows only the widget for this boss's reward. Example:
    /// indexBoss 4 shows gold with "2000" and stores GOLD.
    /// </summary>
    public void CheckRewardBoss(int indexBoss, int starBoss)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a boss never claimed counts as
        // unclaimed; a starBoss of 0 or less keeps the button disabled even then.
        if (PlayerPrefs.GetInt(GAMESTATE.CLAIM_CHEST_BOSS + indexBoss) == 0 && starBoss > 0)
        {
            btnClaimReward.interactable = true;
        }
        else
        {
            btnClaimReward.interactable = false;
        }
        // All four widgets are hidden first so that only the one chosen below stays visible; an
        // index with no case leaves all four hidden.
        chestNormal.SetActive(false);
        chestEpic.SetActive(false);
        gold.SetActive(false);
        crystal.SetActive(false);
        switch (indexBoss)
        {
            // Gold labels show the bare amount and item labels prefix it with "x"; case 1 shows
            // "x1" from reward[1].
            case 0:
                gold.SetActive(true);
                txtGold.text = reward[0].ToString();
                typeRewardBoss = TypeRewardBoss.GOLD;
                break;
            case 1:
                chestNormal.SetActive(true);
                txtNormal.text = "x" + reward[1];
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 2:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[2];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
            case 3:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[3];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 4:
                gold.SetActive(true);
                txtGold.text = reward[4].ToString();
                typeRewardBoss=TypeRewardBoss.GOLD;
                break;
            case 5:
                chestNormal.SetActive(true);
                txtNormal.text = "x" + reward[5];
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 6:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[6];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
            case 7:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[7];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 8:
                gold.SetActive(true);
                txtGold.text = reward[8].ToString();
                typeRewardBoss=TypeRewardBoss.GOLD;
                break;
            case 9:
                chestNormal.SetActive(true);
                txtNormal.text = "x" + reward[9];
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 10:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[10];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
            case 11:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[11];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 12:
                gold.SetActive(true);
                txtGold.text = reward[12].ToString();
                typeRewardBoss=TypeRewardBoss.GOLD;
                break;
            case 13:
                chestNormal.SetActive(true);
                txtNormal.text = "x" + reward[13];
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 14:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[14];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
            case 15:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[15];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 16:
                gold.SetActive(true);
                txtGold.text = reward[16].ToString();
                typeRewardBoss=TypeRewardBoss.GOLD;
                break;
            case 17:
                chestNormal.SetActive(true);
                txtNormal.text = "x" + reward[17];
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 18:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[18];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 19:
                gold.SetActive(true);
                txtGold.text ="x"+ reward[19].ToString();
                typeRewardBoss=TypeRewardBoss.GOLD;
                break;
            case 20:
                chestNormal.SetActive(true);
                txtNormal.text = reward[20].ToString();
                typeRewardBoss = TypeRewardBoss.NORMAL;
                break;
            case 21:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[21];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
            case 22:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[22];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 23:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[23];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 24:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[24];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 25:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[25];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 26:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[26];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 27:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[27];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 28:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[28];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             // Boss key 1000 reads table entry 29; ClickClaimReward writes its claim flag under
             // suffix 1000 whenever it resolves table index 29.
             case 1000:
                crystal.SetActive(true);
                txtCrystal.text = "x" + reward[29];
                typeRewardBoss = TypeRewardBoss.CRYSTAL;
                break;
             case 30:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[30];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 31:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 32:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
             case 33:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 34:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 35:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
            case 36:
                chestEpic.SetActive(true);
                txtEpic.text = "x" + reward[31];
                typeRewardBoss = TypeRewardBoss.EPIC;
                break;
        }
    }

    /// <summary>
    /// Grants the reward for the boss now being viewed, then marks it claimed and closes the panel.
    /// </summary>
    public void ClickClaimReward()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_DAILYTASK_SUCCESS);
        // Views 18 to 29 shift down by one, view 17 moves to 29, and every other view keeps its
        // number. For example, view 20 grants reward[19] and view 17 grants reward[29].
        int chestIndex = OnlyBossTypeManager.instance.indexBossView;
        if (chestIndex > 17 && chestIndex < 30)
        {
            chestIndex--;
        }
        else if (chestIndex == 17)
        {
            chestIndex = 29;
        }
        // The branch follows the type stored by the last CheckRewardBoss call, not chestIndex, so
        // the popup must already have been filled for this boss when the button is pressed.
        switch (typeRewardBoss)
        {
            case TypeRewardBoss.GOLD:
                // Each branch credits the amount, then passes one-element id and quantity arrays
                // to UIRewardAll, so the reward popup lists a single item.
                GoldInapp.Instance.UpdateGold(reward[chestIndex], CollectGold.BossReward);
                int[] indexGold={ITEM_TYPE.Gold};
                int[] quantityGold={reward[chestIndex]};
                UIRewardAll.instance.ShowItem(indexGold,quantityGold);
                break;
            case TypeRewardBoss.CRYSTAL:
                GoldInapp.Instance.UpdateCrystal(reward[chestIndex],CollectCrystal.BossReward);            
                int[] indexCrystal={ITEM_TYPE.Crystal};
                int[] quantityCrystal={reward[chestIndex]};
                UIRewardAll.instance.ShowItem(indexCrystal,quantityCrystal);
                break;
            case TypeRewardBoss.NORMAL:
                ItemManager.Instance.AddNormalChest(reward[chestIndex],CollectChest.Boss);
                int[] indexNormal={ITEM_TYPE.NORMAL_BOX};
                int[] quantityNormal={reward[chestIndex]};                
                UIRewardAll.instance.ShowItem(indexNormal,quantityNormal);
                break;
            case TypeRewardBoss.EPIC:
                ItemManager.Instance.AddEpicChest(reward[chestIndex],CollectChest.Boss);
                int[] indexEpic={ITEM_TYPE.EPIC_BOX};
                int[] quantityEpic={reward[chestIndex]};
                UIRewardAll.instance.ShowItem(indexEpic,quantityEpic);
                break;
        }
        // Table index 29 is saved under key suffix 1000, the suffix CheckRewardBoss reads for case
        // 1000. Other indices are saved under the table index itself, so view 20 writes the flag
        // for 19.
        if (chestIndex == 29)
        {
            chestIndex = 1000;
        }
        PlayerPrefs.SetInt(GAMESTATE.CLAIM_CHEST_BOSS + chestIndex, 1);        
        // The flag written above keeps the button disabled when CheckRewardBoss reads that same
        // key again.
        objReward.SetActive(false);
    }
}
