/*
 * Keeps the token balance in a single PlayerPrefs integer, packed as balance * MAX_CHECKSUM +
 * checksum and masked with a fixed XOR value. The checksum mixes the balance with
 * LevelUnlock.numberOfLevels, so the stored value only verifies against the current unlocked-level
 * list. When it does not match, getTokens resets both the tokens and the unlocked levels.
 */
using UnityEngine;

namespace Monetization
{
  /**
   * Very simple implementation of doubloons.
   * 
   * Saves the doubloons in the PlayerPrefs. 
   * The number gets encrypted with a XOR and a simple checksum.
   */
  public class CreditTokens
  {
    private const int MAX_CHECKSUM = 461;

    /* constants for calculating the checksum */
    private const int CHECKSUM_A = 12;
    private const int CHECKSUM_B = 7;
    private const int CHECKSUM_B2 = 293;
    private const int CHECKSUM_C = 31;
    private const int CHECKSUM_C2 = 11;
    private const int CHECKSUM_D = 5;
    private const int CHECKSUM_D2 = 53;
    private const int CHECKSUM_E = 13;
    private const int CHECKSUM_E2 = 131;

    internal static int getTokens()
    {
      int tokens = PlayerPrefs.GetInt("sound");
      tokens ^= 2339710;
      int checksum = tokens % MAX_CHECKSUM;
      int number = tokens / MAX_CHECKSUM;
      // Example: 0 tokens with an empty level list (numberOfLevels 1) give (12%7)*293 + (12%31)*11
      // + 53 + 131 = 1781, and 1781 % 461 = 398, so the packed value is 398 before masking.
      int correctChecksum = getChecksum(number, LevelUnlock.numberOfLevels());
      if (checksum != correctChecksum)
      {
        save(0);
        number = 0;
        LevelUnlock.reset();
      }
      return number;
    }

    internal static void addTokens(int number)
    {
      int current = getTokens();
      current += number;
      save(current);
    }

    internal static void subtractTokens(int number)
    {
      // Reads the balance without verifying the checksum, then re-saves it with a checksum for the
      // current level count; this is why LevelUnlock unlocks levels before subtracting tokens.
      int tokens = PlayerPrefs.GetInt("sound");
      tokens ^= 2339710;
      int number2 = tokens / MAX_CHECKSUM;
      number2 -= number;
      save(number2);
    }

    private static void save(int tokens)
    {
      int prefsTokens = addChecksum(tokens);
      prefsTokens ^= 2339710;
      PlayerPrefs.SetInt("sound", prefsTokens);
    }

    private static int addChecksum(int number)
    {
      int checksum = getChecksum(number, LevelUnlock.numberOfLevels());
      // Multiplying by 461 overflows int for balances above about 4.6 million.
      number *= MAX_CHECKSUM;
      number += checksum;
      return number;
    }

    private static int getChecksum(int tokens, int levels)
    {
      tokens += CHECKSUM_A;
      int value1 = (tokens % CHECKSUM_B) * CHECKSUM_B2;
      int value2 = (tokens % CHECKSUM_C) * CHECKSUM_C2;
      int value3 = (levels % CHECKSUM_D) * CHECKSUM_D2;
      int value4 = (levels % CHECKSUM_E) * CHECKSUM_E2;
      int sum = value1 + value2 + value3 + value4;
      int checksum = sum % MAX_CHECKSUM;
      return checksum;
    }

    /// <summary>
    /// Self-check that overwrites the stored balance in the real PlayerPrefs and finishes by adding
    /// 500 tokens.
    /// </summary>
    public static void test()
    {

      save(0);
      int value = getTokens();
      if (value != 0)
        Debug.LogError("CreditTokens Error: should be 0, is " + value);

      for (int i = 1; i <= 1000; i++)
      {
        addTokens(1);
        value = getTokens();
        if (value != i)
          Debug.LogError("CreditTokens Error: should be " + i + ", is " + value);
      }

      PlayerPrefs.SetInt("sound", 500);
      value = getTokens();
      if (value != 0)
        Debug.LogError("CreditTokens Error: should be 0, is " + value);

      addTokens(500);
    }
  }
}
