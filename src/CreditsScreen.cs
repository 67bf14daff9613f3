/*
 * Draws the credits image over the whole screen until a left or right click hands control back to
 * the main menu.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{

    public UnityEngine.Texture creditsTexture;
    public MonoBehaviour mainMenu;

    internal void OnGUI()
    {
        GUI.depth = 0;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(rect, creditsTexture, ScaleMode.StretchToFill, false);
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
            // A disabled component gets no OnGUI calls, so the image stops drawing.
            enabled = false;
            mainMenu.enabled = true;
        }
    }
}
