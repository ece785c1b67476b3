using UnityEngine;
using UnityEngine.UI;

// The points shown during an endless, event or tournament run: each enemy killed adds its points.
public class Score : MonoBehaviour
{
    public Text txtScore;

    public int score;

    void Start()
    {
        ShowScore();
    }

    public void AddPoint(int point)
    {
        score += point;
        ShowScore();
    }

    void ShowScore()
    {
        txtScore.text = score.ToString("n0");
    }
}
