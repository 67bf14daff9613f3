/*
 * Covers the screen with the end-of-tutorial image, and a left or right click returns to the main
 * menu.
 */
using UnityEngine;

public class EndOfTutorialScreen : MonoBehaviour
{

    public UnityEngine.Texture endoftutorialTexture;
    public MainMenu mainMenu;

    internal void OnGUI()
    {
        GUI.depth = 0;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(rect, endoftutorialTexture, ScaleMode.StretchToFill, false);
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
            // Once disabled, this component's OnGUI no longer runs, so the image vanishes.
            enabled = false;
            mainMenu.enabled = true;
        }
    }

}
