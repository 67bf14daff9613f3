/*
 * Draws the token balance panel in the top-left corner, and clicking the panel opens the shop. The
 * balance is cached and re-read from CreditTokens only in Start and through the static update. The
 * static instance set in Start also supplies tokenIcon to LevelUnlock, so both static calls need a
 * panel that has started. A one-time explanation box can slide in beside the panel.
 */
using UnityEngine;

namespace Monetization
{
  /**
   * Shows the number of tokens left.
   */
  public class TokenPanel : MonoBehaviour
  {
    public GUIStyle panelStyle;
    public Texture tokenTexture;
    public GUIStyle textStyle;

    public Texture explanationBoxTexture;

    public int widthPercentage = 20;
    public int heightPercentage = 10;
    public int paddingPercentage = 15;

    public int explanationBoxWidthPercentage = 20;
    public int explanationBoxHeightPercentage = 13;

    private Rect rect;
    private Rect iconRect;
    private Rect textRect;

    private int tokens;

    private bool explanationBoxVisible;
    private double explanationBoxTime;

    private static TokenPanel instance;

    public static Texture tokenIcon()
    {
      return instance.tokenTexture;
    }

    /// <summary>
    /// Shown at most once per install. The extratokens flag is set only when an instance exists to
    /// display the box, so a call before Start leaves it unset.
    /// </summary>
    public static void showExplanationBox()
    {
      int extraTokens = PlayerPrefs.GetInt("extratokens");

      if (extraTokens == 0)
      {
        if (instance != null)
        {
          instance.explanationBoxVisible = true;
          instance.explanationBoxTime = 1;
          PlayerPrefs.SetInt("extratokens", 1);
        }
      }
    }

    internal static void update()
    {
      instance.updateTokens();
    }

    internal void Start()
    {
      updateTokens();

      int width = (Screen.width * widthPercentage) / 100;
      int height = (Screen.height * heightPercentage) / 100;
      rect = new Rect(0, 0, width, height);

      int padding = height * paddingPercentage / 100;
      // Example at 1000x600: the panel is 200x60, padding is 9 and the icon is 42x42 at (9,9). The
      // label starts at x 60 and is 131 wide, with a font as tall as the icon.
      int size = height - padding * 2;
      iconRect = new Rect(padding, padding, size, size);

      int rest = width - padding * 3 - size;
      textRect = new Rect(padding * 2 + size, padding - 2, rest, height - 2 * padding);

      textStyle.fontSize = size;

      instance = this;
    }

    internal void OnGUI()
    {
      GUI.depth = 1;

      GUI.color = Color.white;
      if (GUI.Button(rect, string.Empty, panelStyle))
      {
        BuyTokensScreen.open();
      }

      GUI.DrawTexture(iconRect, tokenTexture, ScaleMode.ScaleToFit, true);
      GUI.Label(textRect, "" + tokens, textStyle);

      if (explanationBoxVisible)
      {
        int width = (Screen.width * explanationBoxWidthPercentage) / 100;
        int height = (Screen.height * explanationBoxHeightPercentage) / 100;
        int xPos = (int) rect.width * 3 / 4;
        float yPos = 0;
        // While the timer is still positive, the box is raised by timer*height, so it slides from
        // fully above the screen down to y 0 over one second.
        if (explanationBoxTime > 0)
        {
          yPos -= (float) explanationBoxTime * height;
        }
        Rect explanationBoxRect = new Rect(xPos, yPos, width, height);
        GUI.DrawTexture(explanationBoxRect, explanationBoxTexture, ScaleMode.StretchToFill, true);
      }
    }

    internal void Update()
    {
      if (explanationBoxVisible)
        explanationBoxTime -= Time.deltaTime;

      // The timer starts at 1, so the box hides about nine seconds after it appears.
      if (explanationBoxTime < -8)
        explanationBoxVisible = false;
    }

    internal void updateTokens()
    {
      tokens = CreditTokens.getTokens();
    }

    private bool shouldShow()
    {
      int savedLevel = PlayerPrefs.GetInt("savedLevel");
      return tokens > 0 || savedLevel > 0;
    }

  }
}
