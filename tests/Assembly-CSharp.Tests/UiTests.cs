/*
 * Checks the progress bar's fill and percentage text, and checks that the program's main loop runs
 * a wait read from standard input and then ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : SceneTest
{
    [Fact]
    public void ProgressBarShowsItsProgressClamped()
    {
        MGProgressBar bar = null;
        Load(() =>
        {
            bar = new GameObject("Bar").AddComponent<MGProgressBar>();
            bar.imgFill = Child(bar.gameObject, "Fill").AddComponent<Image>();
            bar.txtPercentage = Child(bar.gameObject, "Text").AddComponent<Text>();
        });
        bar.progress = 0.421f;
        // 0.421 keeps its fill but its text rounds up to 43%. 1.5 is clamped to 1 and shows 100%.
        Assert.Equal((0.421f, "43%"), (bar.imgFill.fillAmount, bar.txtPercentage.text));
        bar.progress = 1.5f;
        Assert.Equal((1f, "100%"), (bar.progress, bar.txtPercentage.text));
    }

    [Fact]
    public void TheStartTakesWaitAndEndsAtEndOfInput()
    {
        // One wait line followed by end of input: Main should advance about one second on Home and
        // return 0.
        System.Console.SetIn(new System.IO.StringReader("wait 1\n"));
        Assert.Equal(0, Program.Main(new string[0]));
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.InRange(Time.unscaledTime, 0.99f, 1.02f);
    }
}
