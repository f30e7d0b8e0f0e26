using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Answers the ten band buttons, in band order, and the Next button.
/// </summary>
public class ButtonHandler : MonoBehaviour
{
    public RandWeight R;
    public Button[] buttons;

    Global G = Global.GetInstance();

    void Start()
    {
        Debug.Log("ButtonHandler::Start");
        for (int i = 0; i < buttons.Length; i++)
        {
            int band = i;
            buttons[i].onClick.AddListener(delegate { HandleBandButtonClick(band); });
        }
    }

    /// <summary>
    /// The button of a band that should not sound cannot be clicked, and HandleNext never picks it.
    /// </summary>
    public void MuteBand(int index, bool on)
    {
        buttons[index].interactable = on;
    }

    /// <summary>
    /// Ignored while a panel or the quiz canvas lies over the buttons. One answer per clip: the
    /// answer is recorded against the band that played.
    /// </summary>
    void HandleBandButtonClick(int index)
    {
        if (G.GetBlockClicks())
            return;

        if (!R.needsToGuess)
        {
            R.Beep(2);
            return;
        }

        R.needsToGuess = false;
        R.attempts++;

        bool right = index == R.GetLastEQRand();
        if (right)
        {
            R.correct++;
            R.Cheer();
        }
        else
        {
            R.Jeer();
        }

        G.UpdateWeights(R.GetLastEQRand(), R.GetLastSongRand(), R.GetLastABRand(), R.GetLastTaskRand(), right);

        if (G.CheckForPlayerWin())
            R.Beep(3);

        if (R.autoAdvance)
            R.HandleNext();
    }

    public void HandleNextButtonClick()
    {
        if (R.needsToGuess)
            R.Beep(1);
        else
            R.HandleNext();
    }
}
