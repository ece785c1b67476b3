/*
 * Inspector references for one quest row in the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
	public Text txtNameQuest;

	public Button btnClaim;

	public Text txtClaim;

	public Image imgProgress;

	public Animator animClaim;
}
