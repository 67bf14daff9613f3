/*
 * Draws the level-selection menu each frame: background, a back button to the main menu, a row of
 * campaign tabs and a grid of level buttons for the chosen tab. Default-campaign levels open up to
 * the progress saved in PlayerPrefs. Extra-campaign levels are unlocked through Monetization
 * calls, one at a time or all at once for a token cost. The selected tab index is the state shared
 * by every drawing method. Web-player builds show levels only for the default tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectionScreen : MonoBehaviour
{
    public MainMenu mainMenu;
    /// <summary>
    /// Back button margin and size in percent; both size components use screen height, which keeps
    /// the button square.
    /// </summary>
    public Vector2 pctBackBtnMarginTopRight = new Vector2(5, 5), pctBackBtnWidthHeight = new Vector2(8, 8);
    public Campaign defaultCampaign;
    public Campaign[] extraCampaigns;
    public int levels = 9;
    public int levelsInRow = 5;
    public float curLevelMargin = 10;
    public Vector4 pctMarginLeftTopRightDown = new Vector4(5, 10, 5, 10);
    public Vector2 pctSpacingLeftTop = new Vector2(5, 10);
    public int campaignTabWidthPct = 15;
    public int campaignTabHeightPct = 5;
    public float pctRankConnectHeight = 2;
    public string[] rankNames = new string[0];
    public Vector2 pctRankRightmarginHeight = new Vector2(2, 4);

    public Texture backBtnImg, backgroundImage, unvisitedLevelImage,
                    currentLevelBackImage, levelLockedImage, levelMultiplayerImage;
    public GUIStyle campaignTabStyle, campaignTabSelectedStyle, tokenCostTextStyle, unlockAllButton,
                    levelButtonStyle, rankContentTextStyle;
    /// <summary>
    /// Index of the active tab: 0 is defaultCampaign and n is extraCampaigns[n-1].
    /// </summary>
    private int selectedCampaign;

    /// <summary>
    /// Reread from PlayerPrefs each frame in LevelAndRankDisplay; default levels with an index up
    /// to this value are playable.
    /// </summary>
    private int currentLevel;

    internal void OnGUI()
    {
        // Depth 3 puts this screen behind GUI drawn at lower depths.
        GUI.depth = 3;
        Rect bgRect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(bgRect, backgroundImage);
        // Screen.width/100 is integer division, so a 1000 px width gives 10 px per percent and a
        // 5% margin of 50 px.
        Vector2 pixelMarginFromPct = new Vector2(pctBackBtnMarginTopRight.x * (Screen.width/100), 
                                                 pctBackBtnMarginTopRight.y * (Screen.height/100));
        Vector2 pixelSizeFromPct = new Vector2 (pctBackBtnWidthHeight.x * (Screen.height/100), pctBackBtnWidthHeight.y * (Screen.height/100));
        Rect backBtnRect = new Rect(Screen.width - (pixelMarginFromPct.x + pixelSizeFromPct.x),
                                    pixelMarginFromPct.y,
                                    pixelSizeFromPct.x, pixelSizeFromPct.y);
        if (GUI.Button(backBtnRect, backBtnImg, GUI.skin.label))
        {
            SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
            this.enabled = false;
            mainMenu.enabled = true;
        }

        CampaignsDisplay();
        // Tabs other than the default show the demo message instead of levels on web-player
        // builds.
        if (isFullVersion() || selectedCampaign == 0)
            LevelAndRankDisplay();
        else
            ShowDemoLabel();
    }

    protected void CampaignsDisplay()
    {
        DisplayOneCampaign(defaultCampaign, 0);
        for (int i=0; i<extraCampaigns.Length; i++)
        {
            DisplayOneCampaign(extraCampaigns[i], i+1);
        }
    }

    private void DisplayOneCampaign(Campaign campaign, int index)
    {
        int xStart = (int) (pctSpacingLeftTop.x * Screen.width / 100);
        // The tab row's top is the bottom-margin percentage of screen height.
        int yStart = (int) (pctMarginLeftTopRightDown.w * Screen.height / 100);
        int width = (campaignTabWidthPct * Screen.width / 100);
        int height = (campaignTabHeightPct * Screen.height / 100);
        // Tabs sit side by side; tab n starts n tab widths to the right of the left spacing.
        xStart += width * index;
        Rect btnRect = new Rect(xStart, yStart, width, height);
        GUIStyle btnStyle = campaignTabStyle;
        if (index == selectedCampaign)
            btnStyle = campaignTabSelectedStyle;
        // The font size is written into the shared style each frame, so it scales with screen
        // height.
        btnStyle.fontSize = Screen.height/30;
        if (GUI.Button(btnRect, campaign.name, btnStyle))
        {
            selectedCampaign = index;
            // Choosing any extra campaign also opens the token explanation box.
            if (index > 0)
                Monetization.TokenPanel.showExplanationBox();
        }
    }

    protected void LevelAndRankDisplay()
    {
        List<float> ranksConnectY = new List<float>();
        currentLevel = PlayerPrefs.GetInt ("savedLevel");
        Vector4 pixelMarginFromPct = new Vector4(pctMarginLeftTopRightDown.x * (Screen.width/100), 
               pctMarginLeftTopRightDown.y * (Screen.height/100),
               pctMarginLeftTopRightDown.z * (Screen.width/100),
               pctMarginLeftTopRightDown.w * (Screen.height/100));

        Vector2 spacing = new Vector2(pctSpacingLeftTop.x*(Screen.width/100), pctSpacingLeftTop.y*(Screen.height/100));

        // Columns share the width left after the side margins and levelsInRow-1 gaps. Rows are
        // always three, sharing the height left after the top and bottom margins and two gaps. For
        // example, width 1000, margins of 50, spacing 50 and 5 per row give (1000-100-200)/5 = 140
        // px.
        Vector2 btnSize = new Vector2 ((Screen.width - pixelMarginFromPct.x - pixelMarginFromPct.z - spacing.x * (levelsInRow-1)) / levelsInRow,
                                       (Screen.height - pixelMarginFromPct.y - pixelMarginFromPct.w - spacing.y * 2) / 3);
        for (int i=0; i<NumberOfLevels(); i++)
        {
            // Levels fill rows left to right; with 5 per row, level 7 is column 2 of row 1.
            int x = i % levelsInRow, y = i / levelsInRow;
            if (x == 0)
                ranksConnectY.Add(btnSize.y + pixelMarginFromPct.y + btnSize.y*y + spacing.y*y);
            Rect btnRect = new Rect(pixelMarginFromPct.x + btnSize.x * x + spacing.x * x,
                                    pixelMarginFromPct.y + btnSize.y * y + spacing.y * y,
                                    btnSize.x, btnSize.y);

            if (selectedCampaign == 0)
            {
                DisplayDefaultLevel(i, btnRect);
            }
            else
            {
                DisplayBonusLevel(i, btnRect);
            }
        }
        UnlockAllDisplay();
    }

    private void DisplayDefaultLevel(int i, Rect btnRect)
    {
        // Copied so that swapping the background leaves the shared levelButtonStyle untouched.
        GUIStyle style = new GUIStyle(levelButtonStyle);
        if (i <= currentLevel)
        {
            // The preview image is drawn as a label, with the challenge image as the clickable
            // button on top. Both arrays need an entry for every playable level index.
            style.normal.background = (Texture2D)levelImages[i];
            GUI.Label(btnRect, string.Empty, style);
            style.normal.background = (Texture2D)levelImagesChallenge[i];
            if (GUI.Button(btnRect, string.Empty, style))
            {
                SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
                SoundSystem.SoundManager.StopSound(SoundSystem.TrackName.mainMenuMusicSound);
                // Plays the click sound and stops the menu music before starting level i.
                defaultCampaign.beginGame(i);
            }
        }
        else
        {
            style.normal.background = (Texture2D)unvisitedLevelImage;
            // Locked default levels still draw as buttons, but their clicks are ignored.
            GUI.Button(btnRect, string.Empty, style);
        }
    }

    private void DisplayBonusLevel(int i, Rect btnRect)
    {
        Campaign camp = extraCampaigns[selectedCampaign-1];
        // Skips grid slots beyond this campaign's level list.
        if (i < camp.levels.Length)
        {
            Level level = camp.levels[i];
            GUIStyle style = new GUIStyle(levelButtonStyle);
            if( Monetization.LevelUnlock.isLevelUnlocked(level))
            {
                if (GUI.Button(btnRect, level.icon, style))
                {
                    SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
                    SoundSystem.SoundManager.StopSound(SoundSystem.TrackName.mainMenuMusicSound);
                    camp.beginGame(i);
                }
            }
            else
            {
                // A locked bonus level's button triggers the token unlock; the lock overlay is
                // drawn over it and the price below it.
                if (GUI.Button(btnRect, level.icon, mainMenu.buttonStyle))
                    unlockLevelClicked(level);

                GUI.DrawTexture(btnRect, levelLockedImage);
                int tokenSize = (int) btnRect.height / 3;
                // The token icon is a third of the button height and sits just below the button,
                // with its right edge at the button's center. For example, height 150 gives a 50
                // px icon 15 px under the button.
                Rect tokenCostTexRect = new Rect(btnRect.x+btnRect.width/2-tokenSize, btnRect.y+btnRect.height+btnRect.height/10, tokenSize, tokenSize); 
                GUI.DrawTexture(tokenCostTexRect, Monetization.TokenPanel.tokenIcon());

                // The price text starts at the button's center, right after the icon.
                Rect tokenCostRect = new Rect(tokenCostTexRect.x + tokenSize, btnRect.y+btnRect.height+tokenSize/8, btnRect.width - tokenSize, tokenSize);
                // Written into the shared style so the text matches the icon size.
                tokenCostTextStyle.fontSize = tokenSize;
                GUI.Label (tokenCostRect, string.Empty + level.tokenCost, tokenCostTextStyle);

            }
        }
    }

    private int NumberOfLevels ()
    {
        // Sets the number of grid slots to the selected campaign's level count.
        return GetSelectedCampaign().levels.Length;
    }

    private Campaign GetSelectedCampaign ()
    {
        if (selectedCampaign == 0)
            return defaultCampaign;
        else
            return extraCampaigns[selectedCampaign-1];
    }

    private void UnlockAllDisplay ()
    {
        // Shown only for an extra campaign that still has locked levels.
        if (selectedCampaign == 0 || extraCampaigns[selectedCampaign-1].allUnlocked())
            return;
        int width = Screen.width/4;
        int height = width/9;
        // The button is a quarter of the screen wide and nine times wider than tall. Its right
        // edge is at the screen center, and its bottom sits half its height above the screen
        // bottom.
        Rect btnRect = new Rect(Screen.width/2-width, 
                                Screen.height - height*3/2, 
                                width, height);
        if (GUI.Button(btnRect, string.Empty, unlockAllButton))
            unlockAllClicked();
        // The token icon starts one button height right of center, and the campaign's total cost
        // is printed after it.
        Rect tokenTexRect = new Rect (btnRect.x + width + height, btnRect.y, height, height);
        GUI.DrawTexture (tokenTexRect, Monetization.TokenPanel.tokenIcon());
        Rect tokenCostRect = new Rect(tokenTexRect.x + tokenTexRect.width, Screen.height-tokenCostTextStyle.fontSize-height/2, width, height);
        GUI.Label(tokenCostRect, string.Empty + extraCampaigns [selectedCampaign-1].totalTokenCost(), tokenCostTextStyle);
    }

    private void unlockLevelClicked (Level level)
    {
        Monetization.LevelUnlock.unlockLevel (level);
    }

    private void unlockAllClicked ()
    {
        Monetization.LevelUnlock.unlockCampaign (extraCampaigns [selectedCampaign-1]);
    }

    private bool isFullVersion ()
    {
        // Only web-player builds count as the demo.
        return ! Application.isWebPlayer;
    }

    private void ShowDemoLabel ()
    {
        int demoWidth = Screen.width / 2, demoHeight = Screen.height / 20;
        int demoLeft = Screen.width / 2 - demoWidth / 2, demoTop = Screen.height / 2;
        Rect demoLabelRect = new Rect (demoLeft, demoTop, demoWidth, demoHeight);
        Rect demoLabelRect2 = new Rect (demoLeft, demoTop + 2 * demoHeight, demoWidth, demoHeight);

        GUIStyle demoLabelStyle = new GUIStyle ();
        demoLabelStyle.font = campaignTabStyle.font;
        demoLabelStyle.normal.textColor = Color.white;
        // Font size equals the line height, a twentieth of the screen; the second line sits one
        // empty line below the first.
        demoLabelStyle.fontSize = demoHeight;
        demoLabelStyle.alignment = TextAnchor.MiddleCenter;
        GUI.Label (demoLabelRect, "NOT AVAILABLE IN THE DEMO", demoLabelStyle);
        GUI.Label (demoLabelRect2, "Buy the full version on Google Play or App Store", demoLabelStyle);
    }

    [HideInInspector]
    [SerializeField]
    protected internal Texture[] levelImages;
    [HideInInspector]
    [SerializeField]
    protected internal Texture[] levelImagesChallenge;
}
