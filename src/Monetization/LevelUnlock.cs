/*
 * Shows a confirmation popup for unlocking one level or a whole campaign with tokens, and records
 * unlocked levels in PlayerPrefs as level names, each followed by ';'. The static unlockLevel and
 * unlockCampaign calls only set the shared selection and flag; the scene's LevelUnlock component
 * draws the popup in OnGUI. Confirming spends tokens through CreditTokens if the balance covers
 * the cost, then refreshes TokenPanel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Monetization
{
  public class LevelUnlock : MonoBehaviour
  {
    public Texture texture;
    public Texture noButton;
    public Texture yesButton;
    private GUIStyle textStyle;

    private Rect rect;
    private Rect iconRect;
    private Rect textRect;
    private Rect costRect;
    private Rect noRect;
    private Rect yesRect;

    private static bool showConfirmationPopUp;
    private static Level selectedLevel;
    private static Campaign selectedCampaign;
    /// <summary>
    /// Caches isLevelUnlocked's answers; cleared whenever a popup opens or closes.
    /// </summary>
    private static Dictionary<Level, bool> isUnlocked = new Dictionary<Level, bool>();

    public int widthPercentage = 33;
    public int heightPercentage = 33;
    public int paddingPercentage = 10;
    public int buttonSizePct = 20;

    private int fontSize;

    public static void unlockLevel(Level level)
    {
      showConfirmationPopUp = true;
      selectedLevel = level;
      selectedCampaign = null;
      isUnlocked.Clear();
    }

    public static void unlockCampaign(Campaign campaign)
    {
      showConfirmationPopUp = true;
      selectedLevel = null;
      selectedCampaign = campaign;
      isUnlocked.Clear();
    }

    public static bool isLevelUnlocked(Level level)
    {
      if (!isUnlocked.ContainsKey(level))
      {
        // Example: a stored "Forest;Desert;" splits into Forest, Desert and an empty entry, and
        // the level name must match one entry exactly.
        string[] unlockedLevels = PlayerPrefs.GetString("levels").Split(';');
        isUnlocked[level] = System.Array.IndexOf(unlockedLevels, level.name) >= 0;
      }
      return isUnlocked[level];
    }

    internal static int numberOfLevels()
    {
      // Counts split entries, which is one more than the number of unlocked levels: the trailing
      // ';' adds an empty entry, and an empty string also yields one entry. CreditTokens folds
      // this count into its checksum.
      string unlockedLevels = PlayerPrefs.GetString("levels");
      string[] split = unlockedLevels.Split(';');
      return split.Length;
    }

    internal static void reset()
    {
      PlayerPrefs.SetString("levels", string.Empty);
    }

    internal void Start()
    {
      int width = (Screen.width * widthPercentage) / 100;
      int height = (Screen.height * heightPercentage) / 100;

      rect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);

      int padding = height * paddingPercentage / 100;
      // The popup holds three rows of height size separated by four paddings. Example at 1200x900:
      // the popup is 396x297 at (402,302), padding is 29 and size is (297-116)/3 = 60. The icon
      // ends one padding left of the centre so the cost starts at the centre, and the buttons sit
      // padding/2 on either side of it.
      int size = (height - 4 * padding) / 3;

      textRect = new Rect(rect.x + padding, rect.y + padding, width - padding * 2, size);

      iconRect = new Rect(rect.x + width / 2 - padding - size, textRect.y + textRect.height + padding, size, size);
      costRect = new Rect(iconRect.x + size + padding, iconRect.y, size * 2, size);

      int buttonWidth = width * buttonSizePct / 100;
      noRect = new Rect(rect.x + width / 2 - buttonWidth - padding / 2, iconRect.y + size + padding, buttonWidth, size);
      yesRect = new Rect(rect.x + width / 2 + padding / 2, iconRect.y + size + padding, buttonWidth, size);

      textStyle = new GUIStyle();
      textStyle.normal.textColor = Color.white;
      textStyle.hover.textColor = Color.white;

      fontSize = size;
    }

    internal void OnGUI()
    {
      if (showConfirmationPopUp)
      {
        GUI.depth = 1;

        GUI.color = Color.white;
        GUI.DrawTexture(rect, texture);

        string text;
        if (selectedCampaign != null)
          text = "Unlock '" + selectedCampaign.name + "' ?";
        else
          text = "Unlock '" + selectedLevel.name + "' ?";

        // Example: a base size of 60 gives 60 for texts under 25 characters, 48 for texts under
        // 35, and 40 otherwise.
        if (text.Length < 25)
          textStyle.fontSize = fontSize;
        else if (text.Length < 35)
          textStyle.fontSize = fontSize * 4 / 5;
        else
          textStyle.fontSize = fontSize * 2 / 3;

        GUI.Label(textRect, text, textStyle);

        GUI.DrawTexture(iconRect, TokenPanel.tokenIcon());
        GUI.Label(costRect, "" + getCost(), textStyle);

        if (GUI.Button(noRect, noButton))
        {
          showConfirmationPopUp = false;
        }

        if (GUI.Button(yesRect, yesButton))
        {
          unlockConfirmed();
        }

        GUI.depth = 10;
      }
    }

    private static int getCost()
    {
      if (selectedLevel != null)
        return selectedLevel.tokenCost;
      else
        return selectedCampaign.totalTokenCost();
    }

    private static void unlockConfirmed()
    {
      // With too few tokens nothing is unlocked, but the popup still closes.
      if (CreditTokens.getTokens() >= getCost())
      {

        if (selectedCampaign != null)
        {
          unlockCampaignConfirmed();
        }
        else
        {
          // The level is added before tokens are subtracted because subtractTokens saves a
          // checksum for the level count at that moment. In the reverse order, the next getTokens
          // check would usually fail and reset both tokens and levels.
          unlockLevelConfirmed(selectedLevel);
          CreditTokens.subtractTokens(selectedLevel.tokenCost);
        }
      }

      showConfirmationPopUp = false;
      isUnlocked.Clear();
      TokenPanel.update();
    }

    private static void unlockCampaignConfirmed()
    {
      // The cost is taken once before any level is added, and levels already unlocked are skipped
      // rather than appended again.
      int cost = getCost();

      foreach (Level level in selectedCampaign.levels)
      {
        if (!isLevelUnlocked(level))
          unlockLevelConfirmed(level);
      }

      CreditTokens.subtractTokens(cost);
    }

    private static void unlockLevelConfirmed(Level level)
    {
      string unlockedLevels = PlayerPrefs.GetString("levels");
      unlockedLevels += level.name + ";";
      PlayerPrefs.SetString("levels", unlockedLevels);
    }
  }
}
