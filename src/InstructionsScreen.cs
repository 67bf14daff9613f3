/*
 * Shows a full-screen instructions picture and a Back button. The button disables this component
 * and re-enables the linked main menu.
 */
using UnityEngine;

public class InstructionsScreen : MonoBehaviour
{
    public Texture instructionsTexture;
    public Rect backBtnRect;

    public MonoBehaviour mainMenu;

    internal void OnGUI()
    {
        GUI.depth = 0;
        Rect bgRect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(bgRect, instructionsTexture);

        GUIStyle buttonStyle = null;
        // Borrows the button style from whichever menu type is linked; if it is neither,
        // buttonStyle stays null.
        if (mainMenu is MainMenu)
            buttonStyle = (mainMenu as MainMenu).buttonStyle;
        else if (mainMenu is MainMenuModern)
            buttonStyle = (mainMenu as MainMenuModern).buttonStyle;
        if (GUI.Button(backBtnRect, "Back", buttonStyle))
        {
            SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
            this.enabled = false;
            mainMenu.enabled = true;
        }
    }
}
