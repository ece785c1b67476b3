using System;
using UnityEngine;
using UnityEngine.UI;

// The emotion picker. An emotion travels in chat as its code, "[emo" + its number + "]", and shows as its picture.
public class EmotionManager : SingletonPopup<EmotionManager>
{
    private const string CODE_PREFIX = "[emo";
    private const string CODE_SUFFIX = "]";

    public Sprite[] emotionSprites;
    public Button[] emotionButtons;

    private Action<string> onChosen;

    private void Awake()
    {
        for (int i = 0; i < emotionButtons.Length; i++)
        {
            // Each listener captures its own copy of the index.
            int index = i;
            emotionButtons[i].onClick.AddListener(() => Choose(index));
        }
    }

    // The emotion's picture, or null when the message is not an emotion's code.
    public Sprite GetEmotionSprite(string message)
    {
        int index;
        // "[emo3]" gives sprite 3; "[emo]", "[emo-1]" or an index past the last sprite give null.
        if (message != null && message.StartsWith(CODE_PREFIX) && message.EndsWith(CODE_SUFFIX)
            && int.TryParse(message.Substring(CODE_PREFIX.Length, message.Length - CODE_PREFIX.Length - CODE_SUFFIX.Length), out index)
            && index >= 0 && index < emotionSprites.Length)
        {
            return emotionSprites[index];
        }
        return null;
    }

    // Shows the picker; onChosen gets the code of the emotion the player picks.
    public void Show(Action<string> onChosen)
    {
        this.onChosen = onChosen;
        Show();
    }

    public void Choose(int index)
    {
        // Hidden before the callback runs, so the callback may open other UI.
        Hide();
        if (onChosen != null)
        {
            // Index 3 sends "[emo3]", which GetEmotionSprite reads back.
            onChosen(CODE_PREFIX + index + CODE_SUFFIX);
        }
    }
}
