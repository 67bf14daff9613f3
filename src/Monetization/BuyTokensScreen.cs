/*
 * Draws the full-screen token shop: a text image above four pack buttons, centred vertically, plus
 * a back button placed by percentages. Start computes every rectangle once from the screen size,
 * registers this screen as the static instance and disables it, so nothing is drawn until open
 * re-enables it. The back button disables it again, and each pack button passes its 0-based index
 * to the controller.
 */
using UnityEngine;

namespace Monetization
{
  public class BuyTokensScreen : MonoBehaviour
  {
    private const int PACKS = 4;

    public Texture background;
    public Texture textImage;
    public GUIStyle[] buttonStyles;

    public GUIStyle backButtonStyle;
    public Rect backButtonSizePct;

    /* UI elements */
    private static BuyTokensScreen instance;
    private Rect rect;
    private Rect textRect;
    private Rect[] buttonRects;
    private Rect backButtonRect;

    private BuyTokensController controller;

    /* setup variables */
    public int marginSidePct = 25;
    public int spacingPct = 5;
    public int buttonHeightPct = 10;


    /**
     * Open the shop.
     */
    internal static void open()
    {
      // Does nothing if no shop screen has run Start yet.
      if (instance != null)
      {
        instance.enabled = true;
      }
    }

    internal void Start()
    {
      rect = new Rect(0, 0, Screen.width, Screen.height);
      int buttonHeight = (Screen.height * buttonHeightPct) / 100;
      int marginSide = (Screen.width * marginSidePct) / 100;
      int spacing = (Screen.height * spacingPct) / 100;

      // Example for a 1000x800 screen: button height 80, side margin 250, spacing 40. Text plus
      // four buttons take 400 and four gaps take 160, so yPos is (800-160-400)/2 = 120, which
      // leaves equal 120 margins above and below.
      int heightOfTextAndButtons = buttonHeight * (PACKS + 1);
      int heightOfSpaces = spacing * PACKS;
      int yPos = (Screen.height - heightOfSpaces - heightOfTextAndButtons) / 2;

      int width = Screen.width - marginSide * 2;

      textRect = new Rect(marginSide, yPos, width, buttonHeight);
      buttonRects = new Rect[PACKS];

      int runningY = (int) (textRect.y + textRect.height) + spacing;
      for (int i = 0; i < PACKS; i++)
      {
        buttonRects[i] = new Rect(textRect.x, runningY, width, buttonHeight);
        runningY += buttonHeight + spacing;
      }

      backButtonRect = new Rect(
        Screen.width * backButtonSizePct.x / 100,
        Screen.height * backButtonSizePct.y / 100,
        Screen.width * backButtonSizePct.width / 100,
        Screen.height * backButtonSizePct.height / 100
      );

      instance = this;
      enabled = false;

      controller = new BuyTokensController(this);
    }

    internal void OnGUI()
    {
      GUI.depth = 2;

      GUI.DrawTexture(rect, background, ScaleMode.StretchToFill, true);
      GUI.DrawTexture(textRect, textImage, ScaleMode.StretchToFill, true);

      for (int i = 0; i < PACKS; i++)
      {
        // buttonStyles must hold at least PACKS styles, one per button.
        if (GUI.Button(buttonRects[i], string.Empty, buttonStyles[i]))
        {
          controller.packSelected(i);
        }
      }

      if (GUI.Button(backButtonRect, string.Empty, backButtonStyle))
      {
        backButtonSelected();
      }
    }

    private void backButtonSelected()
    {
      enabled = false;
    }
  }
}
