using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's texts and its count of silenced bookworms.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController instance = null;

    public Text instructionText;
    public Text controlsText;
    public int bookwormsSilenced;

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void ShowInstructionText(string message)
    {
        instructionText.text = message;
    }

    public void HideControlsText()
    {
        controlsText.enabled = false;
    }

    public void BookwormSilenced()
    {
        bookwormsSilenced++;
    }
}
