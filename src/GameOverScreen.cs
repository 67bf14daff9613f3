/*
 * Draws the end-of-match screen with immediate-mode GUI: a won or lost banner, a stats box with
 * play time and unit counts, a territory-control bar graph with minute ticks, a menu button and,
 * during a campaign, a continue button. The caller must fill timePlayed, unitsLost,
 * unitsDestroyed, controlPercent and both colors, and call hasWon, before the first frame. Start
 * reads timePlayed once and lays out every rectangle from screen-size percentages. OnGUI and
 * showControlGraph only draw those rectangles on each GUI pass.
 */
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
    /// <summary>
    /// Layout values are percentages of screen height or width; Start turns them into pixels once.
    /// </summary>
    public int topMarginPct = 20;
    public int boxWidthPct = 60;
    public int boxHeightPct = 40;
    public int wonLostHeightPct = 30;
    /// <summary>
    /// Banner width as a percentage of its height: width = height * 119 / 100.
    /// </summary>
    public int wonLostAspectRatio = 119;
    public int spacingPct = 2;
    public int labelHeightPct = 5;
    public int buttonHeightPct = 10;
    public MainMenu mainMenu;

    public Texture backgroundImage;
    public Texture wonTexture;
    public Texture lostTexture;
    public Texture boxTexture;
    public Texture controlGraphTexture;
    public GUIStyle wonLostTextStyle;
    public GUIStyle menuButtonStyle;
    public GUIStyle continueButtonStyle;
    public GUIStyle textLabelStyle;

    //Stats variables
    internal int timePlayed, unitsLost, unitsDestroyed;
    /// <summary>
    /// One entry per graph sample, each the player's share of territory from 0 to 100, drawn as
    /// equal-width bars.
    /// </summary>
    internal int[] controlPercent;
    internal Color playerColor, opponentColor;
	
    private Rect boxRect;
    private int spacing;
    private Rect bgRect, wonLostRect, backBtnRect, continueButtonRect;
    private Rect backLabelRect, continueLabelRect;
    private Texture wonLostTexture;
    private Rect timePlayedRect, unitsLostRect, unitsDestroyedRect;
    private Rect controlTextRect, controlGraphRect;
    private Rect[] controlGraphTimeRects;
    private GUIStyle controlGraphTimeStyle;
    private int secondsPlayed, minutesPlayed;

    internal void Start ()
    {
        // Split once so Start's tick layout and OnGUI's m:ss text agree; for example, 125 seconds
        // gives 2 minutes and 5 seconds.
        minutesPlayed = timePlayed/60;
        secondsPlayed = timePlayed%60;

        bgRect = new Rect(0,0, Screen.width, Screen.height);

        //Win/lose
        int wonLostTopMargin = (topMarginPct * Screen.height) / 100;
        int wonLostHeight = (wonLostHeightPct * Screen.height) / 100;
        // Example at 1920x1080: top margin 216, height 324, width 324*119/100 = 385, left margin
        // 960-192 = 768, which centers the banner.
        int wonLostWidth = (wonLostHeight * wonLostAspectRatio) / 100;
        int wonLostLeftMargin = (Screen.width/2) - (wonLostWidth/2);
        wonLostRect = new Rect(wonLostLeftMargin, wonLostTopMargin, wonLostWidth, wonLostHeight);
		
        //Stats
        int spacing = (Screen.width * spacingPct) / 100;
        int boxWidth = (boxWidthPct * Screen.width) / 100;
        int boxHeight = (boxHeightPct * Screen.height) / 100;
        int boxLeftMargin = (Screen.width - boxWidth) / 2;
        // The stats box starts one spacing below the banner's bottom edge.
        int boxTopMargin = wonLostTopMargin + wonLostHeight + spacing;
        boxRect = new Rect(boxLeftMargin, boxTopMargin, boxWidth, boxHeight);

        //Buttons and labels
        int labelHeight = (labelHeightPct * Screen.height) / 100;
        int buttonSize = (buttonHeightPct * Screen.width) / 100;
        // Square button at the top-right; the banner's top margin serves both as its distance from
        // the right edge and from the top.
        continueButtonRect = new Rect(Screen.width - wonLostTopMargin - buttonSize, wonLostTopMargin, buttonSize, buttonSize);
        // Square menu button inset Screen.height/20 from the top-left corner on both axes.
        backBtnRect = new Rect (Screen.height/20, Screen.height/20, buttonSize, buttonSize);
        backLabelRect = new Rect (backBtnRect.x, backBtnRect.y + buttonSize, buttonSize, labelHeight);
        continueLabelRect = new Rect (continueButtonRect.x, continueButtonRect.y + buttonSize, buttonSize, labelHeight);
        // Text fills 90% of a label's height; for example, 50 px labels give size 45.
        textLabelStyle.fontSize = (labelHeight * 9)/10;

        //Time played, units lost, units destroyed
        timePlayedRect = new Rect(boxRect.x+spacing, boxRect.y+spacing, boxRect.width-(spacing*2), labelHeight);
        unitsLostRect = new Rect(boxRect.x+spacing, timePlayedRect.y+labelHeight, boxRect.width/2-spacing, labelHeight);
        unitsDestroyedRect = new Rect(boxRect.x+boxRect.width/2, unitsLostRect.y, boxRect.width/2-spacing, labelHeight);

        //Territory control
        controlTextRect = new Rect (boxRect.x+spacing, unitsDestroyedRect.y+labelHeight, boxRect.width/2, labelHeight);
        int controlGraphTop = (int) (controlTextRect.y + labelHeight);
        // The graph runs from below its heading to two spacings above the box's bottom, leaving
        // one spacing under the graph for the tick labels.
        controlGraphRect = new Rect(boxRect.x+spacing, controlGraphTop, boxRect.width-2*spacing,
                                    boxRect.y+boxRect.height - controlGraphTop - spacing - spacing);

        controlGraphTimeStyle = new GUIStyle();
        controlGraphTimeStyle.normal.textColor = textLabelStyle.normal.textColor;
        controlGraphTimeStyle.font = textLabelStyle.font;
        controlGraphTimeStyle.fontSize = spacing-1;
        // One tick per whole minute plus the zero tick; for example, 125 seconds gives 3 ticks,
        // for 0, 1 and 2.
        controlGraphTimeRects = new Rect[1+minutesPlayed];
        for (int i=0; i<=minutesPlayed; i++)
        {
            // Tick i sits at the fraction i*60/timePlayed of the graph width. It is shifted left
            // by one spacing and right by 3 px so its text lands near that point, and it sits 1 px
            // below the graph.
            controlGraphTimeRects[i] = new Rect(controlGraphRect.x-spacing + i*60*controlGraphRect.width/timePlayed+3, controlGraphTop+controlGraphRect.height+1, spacing*4, spacing-1);
        }
        // The last tick is pinned to the graph's right end, where showControlGraph writes the full
        // final time.
        controlGraphTimeRects[controlGraphTimeRects.Length-1].x = controlGraphRect.x + controlGraphRect.width - spacing;
    }

    internal void OnGUI()
    {
        // Depth 0 draws above GUI at higher depths, such as the setup button at depth 1.
        GUI.depth = 0;
        GUI.DrawTexture(bgRect, backgroundImage);

        //Back button
        if (GUI.Button(backBtnRect, string.Empty, menuButtonStyle))
            backButtonClicked ();
        // The continue button and its label appear only during campaign play.
        if (Campaign.isPlayingCampaign)
        {
            if (GUI.Button(continueButtonRect, string.Empty, continueButtonStyle))
                continueButtonClicked();
            GUI.Label (continueLabelRect, "CONTINUE", textLabelStyle);
        }

        // Because they are drawn after the buttons, the box and banner sit over anything they
        // overlap.
        GUI.DrawTexture(boxRect, boxTexture, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(wonLostRect, wonLostTexture, ScaleMode.StretchToFill, true);
        GUI.Label (backLabelRect, "MENU", textLabelStyle);

        string timeText = "Time Played: " + minutesPlayed + ":" 
            + (secondsPlayed < 10 ? "0" : string.Empty)+secondsPlayed;
        GUI.Label(timePlayedRect, timeText, textLabelStyle);
        GUI.Label(unitsLostRect, "Units Lost: "+unitsLost, textLabelStyle);
        GUI.Label(unitsDestroyedRect, "Units Destroyed: "+unitsDestroyed, textLabelStyle);
        GUI.Label(controlTextRect, "Territory Control:", textLabelStyle);

        showControlGraph();
    }

    /// <summary>
    /// Chooses the banner texture that OnGUI draws each frame.
    /// </summary>
    internal void hasWon(bool didLocalPlayerWin)
    {
        if (didLocalPlayerWin)
        {
            wonLostTexture = wonTexture;
        }
        else
        {
            wonLostTexture = lostTexture;
        }
    }

    /// <summary>
    /// Plays the button sound and re-enables the main menu if one is linked. It then disables and
    /// removes this component so the screen stops drawing.
    /// </summary>
    private void backButtonClicked()
    {
        SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
        if (mainMenu != null)
            mainMenu.enabled = true;
        this.enabled = false;
        Destroy(this);
    }

    /// <summary>
    /// Hands control to the main menu's continue handler and stops drawing; unlike the back button,
    /// it keeps the component.
    /// </summary>
    private void continueButtonClicked ()
    {
        mainMenu.continueClicked();
        this.enabled = false;
    }
	
    /// <summary>
    /// Draws one vertical bar per controlPercent sample across the graph, then the minute labels
    /// under it.
    /// </summary>
    private void showControlGraph()
    {
        GUI.DrawTexture(controlGraphRect, controlGraphTexture, ScaleMode.StretchToFill, true);
        float widthPerInterval = controlGraphRect.width/controlPercent.Length;

        for (int i=0; i<controlPercent.Length; i++)
        {
            float xPos = controlGraphRect.x + i*widthPerInterval;
            // The bar top comes from the player's share. With graph height 200 and 25%, yPos =
            // y+150, so the player's part is 50 px tall and the opponent's part fills the 150 px
            // above it.
            float yPos = controlGraphRect.y + controlGraphRect.height * (100-controlPercent[i]) / 100;
            Rect heightRect = new Rect(xPos, yPos, widthPerInterval, (controlGraphRect.y+controlGraphRect.height) - yPos);
            Rect emptyRect = new Rect(xPos, controlGraphRect.y, widthPerInterval, yPos-controlGraphRect.y);
			
            // GUI.color tints the same texture, so each sample is two tinted pieces that together
            // fill the graph height.
            GUI.color = playerColor;
            GUI.DrawTexture(heightRect, controlGraphTexture, ScaleMode.StretchToFill, true);
            GUI.color = opponentColor;
            GUI.DrawTexture(emptyRect, controlGraphTexture, ScaleMode.StretchToFill, true);
        }

        // Reset so the tick labels and later GUI drawing are not tinted with the opponent color.
        GUI.color = Color.white;
        for (int i=0; i<controlGraphTimeRects.Length; i++)
        {
            string timeText = string.Empty + i;
            // The first tick always reads 0:00. With fewer than 9 ticks every tick gets :00;
            // otherwise the middle ticks show bare minute numbers.
            if (i == 0 || controlGraphTimeRects.Length<9)
                timeText = timeText+":00";
            // The last tick replaces its minute number with the full m:ss time.
            if (i == controlGraphTimeRects.Length-1)
                timeText = string.Empty + minutesPlayed + ":" 
                    + (secondsPlayed < 10 ? "0" : string.Empty)+secondsPlayed;
            GUI.Label(controlGraphTimeRects[i], timeText, controlGraphTimeStyle);
        }
    }


}
