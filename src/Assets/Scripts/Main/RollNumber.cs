using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// A number on an end screen that rolls up to its new value: the tournament's highest wave, once beaten, counts up.
public class RollNumber : MonoBehaviour
{
	public Text txtNumber;

	public float timeRoll = 1f;

	public void UpdateHighWave()
	{
		int highWave = PlayerPrefs.GetInt("HighWaveCurrentTournament", 0);
		float value = 0f;
		DOTween.To(() => value, x =>
		{
			value = x;
			txtNumber.text = ((int)value).ToString("n0");
		}, highWave, timeRoll).OnComplete(() =>
		{
			txtNumber.text = highWave.ToString("n0");
		});
	}
}
