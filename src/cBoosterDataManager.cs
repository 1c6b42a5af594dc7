/*
 * Keeps two kinds of booster state. Power-up counts (hammer, add-five-seconds, magic) persist
 * through a string format, and are raised by purchases and gifts and lowered by use. Start-up
 * booster choices last for one round: each costs 500 coins, and the running total is kept in
 * m_CoinsBuyStartUpBooster. The class only checks the coin total in cDataManager and tallies the
 * cost; it never deducts coins itself. f_ResetStartUpBooster clears the choices and the tally.
 */
using UnityEngine;

using System;

public class cBoosterDataManager
{
  #region Power-Ups
  int m_Hammer;
  int m_Add5S;
  int m_Magic;
  #endregion

  #region Start-up Booster
  bool m_AddMoreMana;
  bool m_SpecialGem;
  bool m_AddMoveMoves;
  bool m_AddMoreTime;
  /// <summary>
  /// Sum of 500 for each start-up booster bought since the last reset, less 500 for each un-buy.
  /// </summary>
  int m_CoinsBuyStartUpBooster;
  #endregion

  public int _coinBuyStartUpBooster { get { return m_CoinsBuyStartUpBooster; } }

  public string f_GetDataForSaving()
  {
    // For example, 3 hammers, 1 add and 0 magic give "H3_A1_M0".
    return "H" + m_Hammer.ToString() + "_A" + m_Add5S.ToString() + "_M" + m_Magic.ToString();
  }
  public void f_SetDataFromSaving(string data)
  {
    if (data == null || data == string.Empty)
      return;

    char[] delimitersDetail = { '_' };
    string[] paramList = data.Split(delimitersDetail);
    for (int i = 0; i < paramList.Length; ++i)
    {
      // The first character is the key and the rest is parsed as an int. That parse happens before
      // the key is checked, so a segment with an unknown key and a non-numeric tail still throws,
      // and an empty segment throws in Substring.
      int value = int.Parse(paramList[i].Substring(1));
      switch (paramList[i].Substring(0, 1))
      {
        case "H":
          m_Hammer = value;
          break;
        case "A":
          m_Add5S = value;
          break;
        case "M":
          m_Magic = value;
          break;
      }
    }
  }
  public void f_BuyBooster(BOOSTER_TYPE type)
  {
    switch (type)
    {
      case BOOSTER_TYPE.HAMMER:
        // A hammer purchase adds three, while each other power-up adds one.
        m_Hammer += 3;
        break;
      case BOOSTER_TYPE.ADD_5_SEC:
        m_Add5S += 1;
        break;
      case BOOSTER_TYPE.MAGIC_GEM:
        m_Magic += 1;
        break;
    }
  }
  public void f_UseBooster(BOOSTER_TYPE type)
  {
    switch (type)
    {
      case BOOSTER_TYPE.HAMMER:
        // The count is still stored even if it goes below zero; only an error is logged.
        m_Hammer -= 1;
        if (m_Hammer < 0)
        {
          Debug.LogError("Hammer loi");
        }
        break;
      case BOOSTER_TYPE.ADD_5_SEC:
        m_Add5S -= 1;
        if (m_Add5S < 0)
        {
          Debug.LogError("Add 5s loi");
        }
        break;
      case BOOSTER_TYPE.MAGIC_GEM:
        m_Magic -= 1;
        if (m_Magic < 0)
        {
          Debug.LogError("Magic loi");
        }
        break;
    }
  }
  public int f_GetBoosterValue(BOOSTER_TYPE itemType)
  {
    switch (itemType)
    {
      case BOOSTER_TYPE.HAMMER:
        return m_Hammer;
      case BOOSTER_TYPE.ADD_5_SEC:
        return m_Add5S;
      case BOOSTER_TYPE.MAGIC_GEM:
        return m_Magic;
      default:
        return 0;
    }
  }

  public void f_Public_GiftLV5()
  {
    m_Hammer += 3;
    m_Magic += 1;
  }

  public void f_ResetStartUpBooster()
  {
    m_AddMoreMana = false;
    m_SpecialGem = false;
    m_AddMoveMoves = false;
    m_AddMoreTime = false;

    m_CoinsBuyStartUpBooster = 0;
  }
  public bool f_IsUseStartUpBooster(BOOSTER_TYPE boosterType)
  {
    switch (boosterType)
    {
      case BOOSTER_TYPE.ADD_MORE_MANA:
        return m_AddMoreMana;
      case BOOSTER_TYPE.SPECIAL_GEM:
        return m_SpecialGem;
      case BOOSTER_TYPE.ADD_MORE_MOVES:
        return m_AddMoveMoves;
      case BOOSTER_TYPE.ADD_MORE_TIME:
        return m_AddMoreTime;
      default:
        return false;
    }
  }
  public bool f_BuyStartUpBooster(BOOSTER_TYPE boosterType, int battleCoin = 0)
  {
    switch (boosterType)
    {
      case BOOSTER_TYPE.ADD_MORE_MANA:
        // The purchase passes when the coins cover what is already committed, plus 500, plus
        // battleCoin. For example, with 1200 coins, one booster already bought and battleCoin 200,
        // 500+500+200 = 1200 is allowed.
        if (cDataManager.Instance._totalCoins < m_CoinsBuyStartUpBooster + 500 + battleCoin)
          return false;

        m_CoinsBuyStartUpBooster += 500;
        m_AddMoreMana = true;
        break;
      case BOOSTER_TYPE.SPECIAL_GEM:
        if (cDataManager.Instance._totalCoins < m_CoinsBuyStartUpBooster + 500 + battleCoin)
          return false;

        m_CoinsBuyStartUpBooster += 500;
        m_SpecialGem = true;
        break;
      case BOOSTER_TYPE.ADD_MORE_MOVES:
        if (cDataManager.Instance._totalCoins < m_CoinsBuyStartUpBooster + 500 + battleCoin)
          return false;

        m_CoinsBuyStartUpBooster += 500;
        m_AddMoveMoves = true;
        break;
      case BOOSTER_TYPE.ADD_MORE_TIME:
        if (cDataManager.Instance._totalCoins < m_CoinsBuyStartUpBooster + 500 + battleCoin)
          return false;

        m_CoinsBuyStartUpBooster += 500;
        m_AddMoreTime = true;
        break;
      default:
        return false;
    }

    return true;
  }
  /// <summary>
  /// Each un-buy clears the flag and gives back 500 from the tally.
  /// </summary>
  public void f_UnBuyStartUpBooster(BOOSTER_TYPE boosterType)
  {
    switch (boosterType)
    {
      case BOOSTER_TYPE.ADD_MORE_MANA:
        m_AddMoreMana = false;
        m_CoinsBuyStartUpBooster -= 500;
        break;
      case BOOSTER_TYPE.SPECIAL_GEM:
        m_SpecialGem = false;
        m_CoinsBuyStartUpBooster -= 500;
        break;
      case BOOSTER_TYPE.ADD_MORE_MOVES:
        m_AddMoveMoves = false;
        m_CoinsBuyStartUpBooster -= 500;
        break;
      case BOOSTER_TYPE.ADD_MORE_TIME:
        m_AddMoreTime = false;
        m_CoinsBuyStartUpBooster -= 500;
        break;
    }
  }
}
