/*
 * Holds the player's saved progress and currencies and moves them between memory, PlayerPrefs and
 * a cloud profile. Coins, energy, runes and counters sit in cIntEncrypt holders and are read
 * through m_Value. Energy is capped at 5 and refills one unit per
 * cGlobalSettings.m_TotalWaitingTime seconds. That countdown is tracked by Time.time for Update
 * and by a wall-clock timestamp for saves and catch-up after a time sync. Calls must come in
 * order: f_Initiation builds the sub-managers, f_Public_LoadDataFromLocal restores state and
 * enables saving, and only then does f_Public_SaveDataToLocal write anything.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Ionic.Zlib;
using System;
using System.Security.Cryptography;

public class cDataManager : MonoBehaviour {
	/// <summary>
	/// Only read through _gemCount, which bumps it on every access, so it works as a running
	/// counter.
	/// </summary>
	private int m_GemCount;
	private bool m_AlreadyLoginFacebook;
	private int m_ScoreNumber;
	private int m_TapPoints;
	private DATA_EXTEND_TYPE m_ExtendDataType;
	private LANGUAGE m_Language;
	private bool m_IsDisableRateUs;
	private bool m_IsAlreadyBuy;
	private bool m_IsBanned;

	public TextAsset m_UserSkillData;
	public TextAsset m_NormalMapSettingData;
	public cGameplayDataManager m_GameplayDataManager;
	public cStarManager m_StarManager;
	public cBoosterDataManager m_BoosterDataManager;
	public cUserSkillDataManager m_UserSkillDataManager;
	public cFriendDataManager m_FriendDataManager;
	public cMessageDataManager m_MessageDataManager;
	public cAvatarManager m_AvatarManager;
	public cPurchaseManager m_PurchaseManager;
	
	/// <summary>
	/// The code here writes these totals only through f_SetStringValue, f_AddValue and f_SubValue
	/// and reads them through m_Value; the save payloads store f_GetStringValue rather than the
	/// plain int.
	/// </summary>
	private cIntEncrypt m_TotalCoins = new cIntEncrypt();
	private cIntEncrypt m_TotalEnergy = new cIntEncrypt();
	private cIntEncrypt m_TotalRunes = new cIntEncrypt();
	/// <summary>
	/// Stays true until a local load reads the notification flag.
	/// </summary>
	private bool m_HasNotification = true;
	
	private cIntEncrypt m_TotalTimesPlayGame = new cIntEncrypt();
	private cIntEncrypt m_TotalTimesCashSpend = new cIntEncrypt();
	private cIntEncrypt m_OpenningLevel = new cIntEncrypt();
	
	/// <summary>
	/// Time.time when the current energy countdown began; Update and f_GetRemainWaitingTime measure
	/// elapsed time from it, and the time catch-up shifts it back so a partly elapsed period
	/// carries over.
	/// </summary>
	private float m_WaitingTime_Start;
	/// <summary>
	/// Wall-clock start of the current countdown; it is saved as date_time and used by
	/// f_SetCurrentDateTimeFromServer to count whole periods that passed in the meantime.
	/// </summary>
	private System.DateTime m_WaitingTime_DateTime;
	/// <summary>
	/// True while a refill countdown runs; the code clears it whenever energy reaches 5 or more.
	/// </summary>
	private bool m_IsWaitingTime;
	
	private List<GEM_TYPE> m_BasicGemList = new List<GEM_TYPE>();
	
    // Last Server call time
    private DateTime m_LastServer_DateTime = DateTime.Now;
    /// <summary>
    /// Zero means no time has been set yet, and f_GetCurrentDateTime then falls back to the device
    /// clock.
    /// </summary>
    private float m_LastServer_GetTime = 0.0f;
    /// <summary>
    /// Seconds added to DateTime.Now by f_GetCurrentServerDateTime; only
    /// f_Public_Calculate_Delta_Time_From_Server writes it.
    /// </summary>
    private double m_DeltaServerTime = 0.0f;

    // Callback function
    private CallBackFunc_Action m_SavingDataCallBack;
    /// <summary>
    /// Decides whether a successful profile save is followed by a score post before the callback
    /// fires.
    /// </summary>
    private bool m_IsPostScore;

    // Tracking
    private bool m_IsAlreadyLoadGameFromLocal;
    /// <summary>
    /// Set at the end of f_Initiation; f_Public_LoadDataFromLocal does nothing until it is true,
    /// because loading fills the sub-managers that f_Initiation creates.
    /// </summary>
    private bool m_IsAlreadyInitData;
    /// <summary>
    /// Update regenerates energy only after f_SetCurrentDateTimeFromServer has run its catch-up at
    /// least once.
    /// </summary>
    private bool m_IsHasTimeFromServer;
    /// <summary>
    /// String form of 5 produced by m_TotalEnergy in Start; every cap to full energy writes this
    /// value, so those paths rely on Start having run first.
    /// </summary>
    private string m_DefaultEnergy;
    
    // Gift code
    private List<GIFT_CODE> m_GiftCodeList = new List<GIFT_CODE>();
    /// <summary>
    /// Last SKU given to f_Public_SetSKU_GetItem, kept even when it matched no pack.
    /// </summary>
    private string m_SKU = string.Empty;    

    //Singleton
    private static cDataManager instance = null;
    /// <summary>
    /// Finds the scene's cDataManager on first use and caches it; if none exists, a new GameObject
    /// with a fresh component is created, and its inspector fields such as the TextAssets are left
    /// unassigned.
    /// </summary>
    public static cDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (cDataManager)FindObjectOfType(typeof(cDataManager));
            }
            if(instance == null)
            {
            	instance = new GameObject("cDataManager").AddComponent<cDataManager>();
            }
            return instance;
        }
    }

	public int _gemCount
	{
		get
		{
			// Each read increments the stored value before returning it, so the first read returns
			// 1 and two reads in a row give different numbers.
			m_GemCount=m_GemCount+1;
			return m_GemCount;
		}
	}
	
	public int _totalCoins
	{
		get
		{
			return m_TotalCoins.m_Value;
		}
	}
	
	public int _totalEnergy
	{
		get
		{
			return m_TotalEnergy.m_Value;
		}
	}

	public int _totalRunes
	{
		get
		{
			return m_TotalRunes.m_Value;
		}
	}
	
	public bool _notification
	{
		get
		{
			return m_HasNotification;
		}
		set
		{
			m_HasNotification = value;
		}
	}

	public bool _alreadyLoginFB
	{
		get
		{
			return m_AlreadyLoginFacebook;
		}
	}
	
	public int _totalTimesPlayGame
	{
		get
		{
			return m_TotalTimesPlayGame.m_Value;
		}
	}
	
	public int _totalTimesCashSpend
	{
		get
		{
			return m_TotalTimesCashSpend.m_Value;
		}
	}
	
	public int _scoreNumber
	{
		get
		{
			return m_ScoreNumber;
		}
	}
	
	public int _openningLevel
	{
		get
		{
			return m_OpenningLevel.m_Value;
		}
	}

	public int _tapPoints
	{
		get
		{
			return m_TapPoints;
		}
		set
		{
			m_TapPoints=value;
		}
	}
	
	public DATA_EXTEND_TYPE _extendDataType
	{
		get
		{
			return m_ExtendDataType;
		}
	}

	public LANGUAGE _language
	{
		get
		{
			return m_Language;
		}
		set
		{
			m_Language=value;
		}
	}
	
	public bool _IsDisableRateUs
	{
		get
		{
			return m_IsDisableRateUs;
		}
	}
	
	public bool _IsAlreadyBuy
	{
		get
		{
			return m_IsAlreadyBuy;
		}
	}
	
	public bool _IsBanned
	{
		get
		{
			return m_IsBanned;
		}
	}
	
	void Start () {
		// Fixed order of the seven basic gem colours; f_GetBasicGemList hands out this same list
		// instance, so callers that change it change it for everyone.
		m_BasicGemList.Add(GEM_TYPE.YELLOW);
		m_BasicGemList.Add(GEM_TYPE.GREEN);
		m_BasicGemList.Add(GEM_TYPE.ORANGE);
		m_BasicGemList.Add(GEM_TYPE.RED);
		m_BasicGemList.Add(GEM_TYPE.PURPLE);
		m_BasicGemList.Add(GEM_TYPE.BLUE);
		m_BasicGemList.Add(GEM_TYPE.CYAN);
		
		// Energy starts full at 5 until a load replaces it.
		m_DefaultEnergy=m_TotalEnergy.f_ConvertIntToString(5);
		m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
		
		// Seeds the countdown timestamp; with no time set yet this is the device clock.
		m_WaitingTime_DateTime = f_GetCurrentDateTime();
	}
	
	void Update () {
		// Regenerates energy only while waiting and after a time sync. Example with a 300-second
		// period: energy 3 and a start at Time.time 100; at 400 t reaches 0 and energy becomes 4,
		// and since 4 is below 5 the countdown restarts from 400; at 700 energy reaches 5 and
		// waiting stops.
		if(m_IsWaitingTime && m_IsHasTimeFromServer)
		{
			float t=cGlobalSettings.Instance.m_TotalWaitingTime-(Time.time-m_WaitingTime_Start);
			
			if(t<=0.0f)
			{
				m_TotalEnergy.f_AddValue(1);

				GS_WorldMap.Instance.f_Public_SetTotalEnergy();
				if(m_TotalEnergy.m_Value<5)
				{
					// restart countdown
					m_WaitingTime_Start = Time.time;
					// The wall-clock start moves with the restart, so a save written now records
					// the new period's start.
					m_WaitingTime_DateTime = f_GetCurrentDateTime();
				}
				else
				{
					m_IsWaitingTime=false;	
				}
			}
		}
	}
	
	public void f_Initiation()
	{
		// Rebuilds every sub-manager from scratch, discarding earlier state, then parses the two
		// TextAsset settings; both TextAssets must be assigned or reading .text throws.
		m_GameplayDataManager = new cGameplayDataManager();
		m_GameplayDataManager.m_NormalGameplayData.f_ParsingFullData(m_NormalMapSettingData.text);
		m_StarManager = new cStarManager();
		m_BoosterDataManager = new cBoosterDataManager();
		m_UserSkillDataManager = new cUserSkillDataManager();
		m_UserSkillDataManager.f_SetData(m_UserSkillData.text);
		m_FriendDataManager = new cFriendDataManager();
		m_MessageDataManager = new cMessageDataManager();
		m_AvatarManager = new cAvatarManager();
		m_PurchaseManager = new cPurchaseManager();
		
		m_IsAlreadyInitData=true;
	}

	public List<GEM_TYPE> f_GetBasicGemList()
	{
		return m_BasicGemList;
	}
	
	public void f_ResetTotalTimePlay()
	{
		// Puts the play counter back by handing the holder a fixed string, the same way
		// f_ResetTotalTimesCashSpend resets the cash counter.
		m_TotalTimesPlayGame.f_SetStringValue("si si si");
	}
	
	public void f_IncreaseTotalTimesCashSpend()
	{
		m_TotalTimesCashSpend.f_AddValue(1);
	}
	
	public void f_ResetTotalTimesCashSpend()
	{
		m_TotalTimesCashSpend.f_SetStringValue("si si si");
	}

	public float f_GetRemainWaitingTime()
	{
		// -1 marks "no countdown"; otherwise it returns the seconds left in the current period,
		// measured with Time.time.
		if(!m_IsWaitingTime)
			return -1.0f;
		
		float t=cGlobalSettings.Instance.m_TotalWaitingTime-(Time.time-m_WaitingTime_Start);

		return t;
	}
	
	public void f_SetLoginFacebook()
	{
		// Saved to local storage at once; nothing is written if local data hasn't been loaded yet.
		m_AlreadyLoginFacebook=true;
		
		f_Public_SaveDataToLocal();
	}
	
	public void f_Public_SetExtendLocalDataType(DATA_EXTEND_TYPE type)
	{
		m_ExtendDataType=type;	
	}

    public void f_Public_SetDisableRateUs()
    {
		m_IsDisableRateUs=true;
    }

    public void f_Public_SetAlreadyBuy()
    {
		m_IsAlreadyBuy=true;
    }

    public void f_Public_SetGiftCode(GIFT_CODE giftCode)
    {
		m_GiftCodeList.Add(giftCode);
    }
    
    public List<GIFT_CODE> f_Public_GetGiftCodeList()
    {
    	return m_GiftCodeList;
    }

    public void f_Public_ProcessGiftCode()
    {
		// Credits each queued code by type, GOLD to coins and RUNE to runes, and skips other
		// types; the whole queue is then cleared, so skipped codes are dropped as well, and
		// nothing is saved here.
		for(int i=0;i<m_GiftCodeList.Count;i++)
		{
			switch(m_GiftCodeList[i].m_Type)
			{
			case GIFT_CODE_TYPE.GOLD:
				f_AddCoins(m_GiftCodeList[i].m_Value);
				break;
			case GIFT_CODE_TYPE.RUNE:
				f_AddRunes(m_GiftCodeList[i].m_Value);
				break;	
			}	
		}
		m_GiftCodeList.Clear();
    }

    public void f_Public_SetBan(bool isBanned)
    {
		m_IsBanned=isBanned;
    }
 	
 	public void f_Public_SetSKU_GetItem(string sku)
 	{
 		m_SKU=sku;

		// Each known pack id grants a fixed rune amount (20, 45, 115, 240 or 500), counts one cash
		// spend, marks the player as a buyer and refreshes the world map; an unknown SKU grants
		// nothing.
		switch(sku)
		{
		case "com.mibetor.runemania.pack0.99":
			f_AddRunes(20);
			f_IncreaseTotalTimesCashSpend();
			f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			break;
		case "com.mibetor.runemania.pack1.99":
			f_AddRunes(45);
			f_IncreaseTotalTimesCashSpend();
			f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			break;
		case "com.mibetor.runemania.pack4.99":
			f_AddRunes(115);
			f_IncreaseTotalTimesCashSpend();
			f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			break;
		case "com.mibetor.runemania.pack9.99":
			f_AddRunes(240);
			f_IncreaseTotalTimesCashSpend();
			f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			break;
		case "com.mibetor.runemania.pack19.99":
			f_AddRunes(500);
			f_IncreaseTotalTimesCashSpend();
			f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			break;	
		}
		
		// Local save runs for every SKU, known or not.
		f_Public_SaveDataToLocal();
 	}
 	
 	public string f_Public_GetSKU()
 	{
 		return m_SKU;
 	}

	public void f_AddCoins(int coins)
	{
		m_TotalCoins.f_AddValue(coins);
	}
	
	public void f_SubCoins(int coins)
	{
		// The subtraction happens before the check, so a negative total is kept; the check only
		// logs and pauses the editor through Debug.Break.
		m_TotalCoins.f_SubValue(coins);
		if(m_TotalCoins.m_Value<0)
		{
			Debug.LogError("Coins am!");
			Debug.Break();
		}
	}
	
	public bool f_CheckAndSubEnergy()
	{
		// At zero energy it returns false and changes nothing. Example: going from 5 to 4 starts
		// the countdown and shows the full period on the map; going from 4 to 3 leaves the running
		// countdown alone, so the next unit still arrives on the old schedule.
		if(m_TotalEnergy.m_Value>0)
		{
			m_TotalEnergy.f_SubValue(1);
			
			if(m_TotalEnergy.m_Value<=4&&!m_IsWaitingTime)
			{
				m_IsWaitingTime=true;
        		m_WaitingTime_Start=Time.time;
        		m_WaitingTime_DateTime = f_GetCurrentDateTime();
        		GS_WorldMap.Instance.f_Public_SetRemainTime(cGlobalSettings.Instance.m_TotalWaitingTime);
			}
			
			return true;
		}
	 	return false;
	}
	
	public void f_RefillEnergy()
	{
		// Sets energy to the full 5 and stops the countdown; the world map is not told here.
		m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
		
		if(m_IsWaitingTime)
		{
			m_IsWaitingTime=false;
		}
	}
	
	public void f_AddEnergy(int energy)
	{
		m_TotalEnergy.f_AddValue(energy);
		// Any total of 5 or more is cut back to exactly 5 and the countdown stops. Example: 3 plus
		// 4 gives 7, which is stored as 5.
		if(m_TotalEnergy.m_Value>=5)
		{
			m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);

			m_IsWaitingTime=false;
		}
		GS_WorldMap.Instance.f_Public_SetTotalEnergy();
	}
	
	public void f_SubCoinsStartUpBooster()
	{
		// Takes the booster price without the negative check that f_SubCoins has.
		m_TotalCoins.f_SubValue(m_BoosterDataManager._coinBuyStartUpBooster);
	}
	
	public void f_AddRunes(int runes)
	{
		m_TotalRunes.f_AddValue(runes);
	}
	
	public int f_SubRunes(int rune)
	{
		// Returns the rune total left after the subtraction.
		m_TotalRunes.f_SubValue(rune);
		
		return m_TotalRunes.m_Value;
	}
	
	public void f_CompleteGame(int scoreNumber)
	{
		// Stores the score and releases the selected helper in every mode; battle games stop here
		// with no stars, rewards or counters.
		m_ScoreNumber=scoreNumber;
		m_FriendDataManager.f_UnSelectHelper();
		
		if(m_GameplayDataManager.f_GetGameplayDataType()==GAMEPLAY_DATA_TYPE.BATTLE)
		{
			return;
		}
		GAMEPLAY_DATA gameplayData=m_GameplayDataManager.f_GetData_PlayingLevel();
		int currentPlayLevel=m_GameplayDataManager.f_GetPlayingLevel();
		bool isElementType=m_GameplayDataManager.f_GetGameplayDataType()==GAMEPLAY_DATA_TYPE.ELEMENT;
		
		List<REWARD_DATA> rewardList=new List<REWARD_DATA>();
		
		// Picks the highest star tier the score reaches. Example with goals 1000, 2000 and 3000: a
		// score of 2500 gives 2 stars and m_Reward2List, while a score under 1000 leaves the list
		// empty and sets no star.
		if(scoreNumber>=gameplayData.m_GoalStar3)
		{
            rewardList = gameplayData.m_Reward3List;
            m_StarManager.f_SetStarPlayingLevelWhenComplete(STAR_TYPE.STAR_3, isElementType);
		}
            
		else if(scoreNumber>=gameplayData.m_GoalStar2)
		{
			rewardList=gameplayData.m_Reward2List;
			m_StarManager.f_SetStarPlayingLevelWhenComplete(STAR_TYPE.STAR_2,isElementType);
		}
			
		else if(scoreNumber>=gameplayData.m_GoalStar1) 
		{
			rewardList=gameplayData.m_Reward1List;
			m_StarManager.f_SetStarPlayingLevelWhenComplete(STAR_TYPE.STAR_1,isElementType);
		}
		
		m_UserSkillDataManager.f_ResetLastUnlockedSkill();
		
		// On a replay (f_IsOld) the flat m_ReplayGold replaces the tier rewards entirely.
		if(m_StarManager.f_IsOld())
		{
			m_TotalCoins.f_AddValue(cGlobalSettings.Instance.m_ReplayGold);
		}
		else
		{
			for(int i=0;i<rewardList.Count;i++)
			{
				if(rewardList[i].m_RewardType==REWARD_TYPE.GOLD)
				{
					m_TotalCoins.f_AddValue(rewardList[i].m_Total);
				}	
				else if(rewardList[i].m_RewardType==REWARD_TYPE.ENERGY)
				{
					// Energy rewards are added without a cap here; reaching 5 or more only stops
					// the countdown.
					m_TotalEnergy.f_AddValue(rewardList[i].m_Total);
					
					if(m_TotalEnergy.m_Value>=5)
					{
						m_IsWaitingTime=false;
					}
				}
				else if(rewardList[i].m_RewardType==REWARD_TYPE.RUNE)
				{
					m_TotalRunes.f_AddValue(rewardList[i].m_Total);
				}
			}
		}
		
		//unlock skill
		if(gameplayData.m_SkillReward.m_IsUnlockSkill&&m_StarManager.f_GetStarLastGame()==STAR_TYPE.STAR_3)
		{
			// A skill unlocks only on a 3-star result for a level that carries a skill reward. It
			// also resets the cash-spend and play counters and, from playing level 4 on, asks the
			// map to show the rate-us prompt unless the player disabled it.
			m_UserSkillDataManager.f_UnlockSkill(gameplayData.m_SkillReward.m_SkillID);

			f_ResetTotalTimesCashSpend();
			f_ResetTotalTimePlay();
			
			if(m_GameplayDataManager.f_GetPlayingLevel()>=4&&!m_IsDisableRateUs)
			{
				GS_WorldMap.Instance.f_Public_SetShowRateUs(true);
			}
		}
		
		//unlock new play level
		if(m_GameplayDataManager.f_GetGameplayDataType()==GAMEPLAY_DATA_TYPE.NORMAL&&currentPlayLevel==_openningLevel)
		{
			// Only finishing the highest open normal level opens the next one, which is recorded
			// with STAR_0; this runs even when the score met no star goal.
			m_OpenningLevel.f_AddValue(1);
			m_StarManager.f_SetStarAtLevel(m_OpenningLevel.m_Value,STAR_TYPE.STAR_0);
		}

		// Counted after the skill-unlock reset, so a game that unlocks a skill still leaves one
		// play on the counter.
		m_TotalTimesPlayGame.f_AddValue(1);
		
		// The gift popup fires only on a first-time 3-star finish of playing level 4.
		if(m_GameplayDataManager.f_GetPlayingLevel()==4 && m_StarManager.f_GetStarLastGame() == STAR_TYPE.STAR_3 && !m_StarManager.f_IsOld())
		{
			GS_WorldMap.Instance.f_Public_SetShowGiftLV5();
		}
	}
	
	public void f_FailedGame(int scoreNumber)
	{
		// A failure in battle mode skips the play counter; other modes count one play, with no
		// stars or refund.
		m_ScoreNumber=scoreNumber;
		m_FriendDataManager.f_UnSelectHelper();
		
		if(m_GameplayDataManager.f_GetGameplayDataType()==GAMEPLAY_DATA_TYPE.BATTLE)
		{
			return;
		}
		m_TotalTimesPlayGame.f_AddValue(1);
	}
	
	public void f_RetryFromIngameMenu()
	{
		// The abandoned attempt counts as a play.
		m_TotalTimesPlayGame.f_AddValue(1);
		
		m_FriendDataManager.f_UnSelectHelper();
	}
                            
    public void f_SetCurrentDateTimeFromServer(string datetime)
    {
		// Expects a fixed-position timestamp: a four-digit year, then two-digit month, day, hour,
		// minute and second, each after one separator character (fields start at 0, 5, 8, 11, 14
		// and 17). A shorter or non-numeric string throws; null or empty does nothing.
		if (datetime != null && datetime.Length > 0)
        {
            int year = int.Parse(datetime.Substring(0, 4));
            int month = int.Parse(datetime.Substring(5, 2));
            int day = int.Parse(datetime.Substring(8, 2));
            int hour = int.Parse(datetime.Substring(11, 2));
            int minute = int.Parse(datetime.Substring(14, 2));
            int second = int.Parse(datetime.Substring(17, 2));

            DateTime nowDateTime = new DateTime(year, month, day, hour, minute, second);
            
            m_LastServer_DateTime = nowDateTime;
            m_LastServer_GetTime = Time.time;
			m_IsHasTimeFromServer = true;
			
			if(m_IsWaitingTime)
			{
				TimeSpan diff = nowDateTime - m_WaitingTime_DateTime;
				// Counts whole refill periods elapsed since the countdown began; a time earlier
				// than the start gives a negative span, which is floored to 0.
				int plusEnergy=(int)(diff.TotalSeconds/(float)cGlobalSettings.Instance.m_TotalWaitingTime);
				if(plusEnergy<0)
					plusEnergy=0;
				
				// Seconds left in the current partial period. Example with a 300-second period and
				// 700 seconds elapsed: plusEnergy is 2 and remainTime is 3*300-700 = 200.
				float remainTime=(plusEnergy+1)*(float)cGlobalSettings.Instance.m_TotalWaitingTime-(float)diff.TotalSeconds;
				
				m_TotalEnergy.f_AddValue(plusEnergy);
				// Reaching 5 or more caps energy at 5 and ends waiting; otherwise the map shows
				// the leftover seconds.
				if(m_TotalEnergy.m_Value>=5)
				{
					m_IsWaitingTime=false;
					m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
					GS_WorldMap.Instance.f_Public_SetTotalEnergy();
				}
				else
				{
					m_IsWaitingTime=true;
					GS_WorldMap.Instance.f_Public_SetRemainTime((int)remainTime);	
				}
				
				//only update waiting time when still waiting
				if(m_IsWaitingTime)
				{
					// Moves the wall-clock start forward by the periods already credited (600
					// seconds in the example), so a later catch-up doesn't credit them again.
					m_WaitingTime_DateTime=m_WaitingTime_DateTime.AddSeconds(plusEnergy*cGlobalSettings.Instance.m_TotalWaitingTime);
					
					// Backdates the Time.time start so Update sees the same remainder: Time.time
					// minus (300-200) leaves 200 seconds.
					m_WaitingTime_Start=Time.time-(cGlobalSettings.Instance.m_TotalWaitingTime-remainTime);
				}
			}
			// The dialog controller is refreshed whether or not a countdown was running.
			cDialogController.Instance.f_UpdateTime();
		}
    }

    public void f_SetCurrentDateTimeFromServer(DateTime nowDateTime)
    {
		// Same catch-up as the string overload but with a ready DateTime; both loaders pass
		// DateTime.Now, so time that passed since the saved timestamp refills energy.
		DateTime t1=nowDateTime;
		
        m_LastServer_DateTime = t1;
        m_LastServer_GetTime = Time.time;
		m_IsHasTimeFromServer = true;
		
		if(m_IsWaitingTime)
		{
			TimeSpan diff = t1 - m_WaitingTime_DateTime;
			int plusEnergy=(int)(diff.TotalSeconds/(float)cGlobalSettings.Instance.m_TotalWaitingTime);
				if(plusEnergy<0)
					plusEnergy=0;
			
			float remainTime=(plusEnergy+1)*(float)cGlobalSettings.Instance.m_TotalWaitingTime-(float)diff.TotalSeconds;
			
			m_TotalEnergy.f_AddValue(plusEnergy);
			if(m_TotalEnergy.m_Value>=5)
			{
				m_IsWaitingTime=false;
				m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
				GS_WorldMap.Instance.f_Public_SetTotalEnergy();
			}
			else
			{
				m_IsWaitingTime=true;
				GS_WorldMap.Instance.f_Public_SetRemainTime((int)remainTime);	
			}
			
			//only update waiting time when still waiting
			if(m_IsWaitingTime)
			{
				m_WaitingTime_DateTime=m_WaitingTime_DateTime.AddSeconds(plusEnergy*cGlobalSettings.Instance.m_TotalWaitingTime);
				
				m_WaitingTime_Start=Time.time-(cGlobalSettings.Instance.m_TotalWaitingTime-remainTime);
			}
		}
		cDialogController.Instance.f_UpdateTime();
    }

    public DateTime f_GetCurrentDateTime()
    {
		// Returns the device clock until a time has been set; after that it returns the set time
		// advanced by the Time.time elapsed since it was set.
		if (m_LastServer_GetTime == 0.0f)
        {
            return DateTime.Now;
        }

		DateTime acc = m_LastServer_DateTime;

		float diff = Time.time - m_LastServer_GetTime;

		acc = acc.AddSeconds(diff);

        return acc;
    }

    public DateTime f_GetCurrentServerDateTime()
    {
		// Device clock shifted by the last computed offset; with no offset computed it is simply
		// DateTime.Now.
		DateTime acc = DateTime.Now;
        acc = acc.AddSeconds(m_DeltaServerTime);    
        return acc;
    }

    public void f_Public_Calculate_Delta_Time_From_Server(string datetime)
    {
		// Uses the same fixed-position layout as the string overload of
		// f_SetCurrentDateTimeFromServer and stores the server time minus f_GetCurrentDateTime()
		// in seconds; a server time 90 seconds ahead gives 90, and null or empty input keeps the
		// old offset.
		if (datetime != null && datetime.Length > 0)
        {
            int year = int.Parse(datetime.Substring(0, 4));
            int month = int.Parse(datetime.Substring(5, 2));
            int day = int.Parse(datetime.Substring(8, 2));
            int hour = int.Parse(datetime.Substring(11, 2));
            int minute = int.Parse(datetime.Substring(14, 2));
            int second = int.Parse(datetime.Substring(17, 2));

            DateTime t1 = new DateTime(year, month, day, hour, minute, second);
            TimeSpan diff = t1 - f_GetCurrentDateTime();
            m_DeltaServerTime = diff.TotalSeconds;
        }
    }
    
    public void f_Public_SaveDataToLocal()
    {
		// Can't save data if we haven't even load data
		if (!m_IsAlreadyLoadGameFromLocal)
		{
			return;
		}
		
		// Builds the full local JSON, passes it through StringCipher and stores it under one fixed
		// PlayerPrefs key, replacing the previous save; PlayerPrefs.Save then writes it out at
		// once.
		string json = f_GenerateSavingData_ForLocal();
		string cipherJSON = StringCipher.Instance.Encrypt(json);
		PlayerPrefs.SetString("com.mibetor.puzzle", cipherJSON);
		cLog.Instance.f_Debug("Saving data to local = " + json);
		PlayerPrefs.Save();
    }

    //############################################
    //SERVER

    public void f_Public_SaveData(bool isPostScore, CallBackFunc_Action callbackFunc, ARGUMENTS args = default(ARGUMENTS))
    {
		// Only the FACEBOOK extend type contacts the server: it shows the connecting dialog, sends
		// the encoded cloud profile and leaves the callback to the response handlers. Any other
		// type calls back at once with a built SUCCESS result for HTTP_SET_PROFILE that carries
		// args, or skips the call when callbackFunc is null.
		m_IsPostScore = isPostScore;

		if (m_ExtendDataType == DATA_EXTEND_TYPE.FACEBOOK)
		{
			m_SavingDataCallBack = callbackFunc;
			cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);

			cNetworkController.Instance.f_Series_SetProfile(f_GenerateAndEncryptSavingData_ForCloud(), f_CallbackAction_SaveDataToCloud, args);
		}
		else
		{
			if (callbackFunc != null)
            {
                cRequestDataBase requestData = new cRequestDataBase(REQUEST_TYPE.HTTP_SET_PROFILE, 111);
                requestData.m_Args = args;
				callbackFunc(requestData, RESPONSE_TYPE.SUCCESS, string.Empty);
			}
		}

		// Local save runs in both branches, right after the request is issued rather than after
		// the server answers.
		f_Public_SaveDataToLocal();
    }

    //REQUEST ACTION
    private void f_CallbackAction_SaveDataToCloud(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
		// Every response first ends the network series. On success with m_IsPostScore set, the
		// dialog stays open and the stored callback waits for f_CallbackAction_PostScore. Offline
		// mode goes straight to the callback. Any other response shows the failure dialog and
		// never invokes the callback.
		cNetworkController.Instance.f_Series_EndOfSeries();

		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			if (m_IsPostScore)
			{
				cNetworkController.Instance.f_Series_PostScore(m_StarManager.f_GetMaxOpenChip(), f_CallbackAction_PostScore, requestData.m_Args);
			}
			else
			{
				cDialogController.Instance.f_CloseCurrentDialog();
				m_SavingDataCallBack(requestData, responseType, result);
			}
			break;

		case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
			cDialogController.Instance.f_CloseCurrentDialog();
			m_SavingDataCallBack(requestData, responseType, result);
			break;
			
		default:
			cDialogController.Instance.f_CloseCurrentDialog();
			cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
			Debug.LogError("Can't Save data to Server!" + (string)result + "  responseType = " + responseType);
			break;
		}
    }
    private void f_CallbackAction_PostScore(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
		// Closes the connecting dialog for every outcome; success and offline both reach the
		// callback stored by f_Public_SaveData, while other responses show the failure dialog
		// instead.
		cNetworkController.Instance.f_Series_EndOfSeries();
		cDialogController.Instance.f_CloseCurrentDialog();

		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			m_SavingDataCallBack(requestData, responseType, result);
			break;

		case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
			m_SavingDataCallBack(requestData, responseType, result);
			break;
			
		default:
			cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
			Debug.LogError("Can't log Post Score To Server!" + (string)result);
			break;
		}
    }

    public void f_Public_LoadDataFromLocal()
    {
		// Can't load data if we haven't even init data
		if (!m_IsAlreadyInitData)
		{
			return;
		}
		
		// Marked as loaded before the first-run check, so a fresh install with no save still
		// enables saving with default values.
		m_IsAlreadyLoadGameFromLocal = true;

		// If it is first time
		if (!PlayerPrefs.HasKey("com.mibetor.puzzle"))
		{
			return;
		}

		string cipherJSON = PlayerPrefs.GetString("com.mibetor.puzzle");
		string json=StringCipher.Instance.Decrypt(cipherJSON);
		
		cLog.Instance.f_Debug("Loading data From Local = " + json);

		JSONNode node = JSON.Parse(json);

		cTutorialController.Instance.f_SetTutorialNumber(node["tutorial"].AsInt);
        if (node["udid"] !=null)
        {
			string udid=(string) node["udid"];
			if(udid.Length>0)
			{
				cServerConnector.Instance.f_SetUDID(udid);
			}
        }

		// The total_coins key gates reading all six numeric totals together; the tong_ keys read
		// afterwards override any of these that are present.
		if (node["total_coins"] != null)
		{
			string tempValue = m_TotalCoins.f_ConvertIntToString(node["total_coins"].AsInt);
			m_TotalCoins.f_SetStringValue(tempValue);
			
			tempValue = m_TotalEnergy.f_ConvertIntToString(node["total_energy"].AsInt);
			m_TotalEnergy.f_SetStringValue(tempValue);

			// A stored energy of 5 or more becomes exactly 5, and the countdown is off.
			if(m_TotalEnergy.m_Value>=5)
			{
				m_IsWaitingTime=false;
				m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
			}

			tempValue = m_TotalRunes.f_ConvertIntToString(node["total_runes"].AsInt);
			m_TotalRunes.f_SetStringValue(tempValue);
			
			tempValue = m_TotalTimesPlayGame.f_ConvertIntToString(node["total_play"].AsInt);
			m_TotalTimesPlayGame.f_SetStringValue(tempValue);
			
			tempValue = m_TotalTimesCashSpend.f_ConvertIntToString(node["total_cash"].AsInt);
			m_TotalTimesCashSpend.f_SetStringValue(tempValue);
			
			tempValue = m_OpenningLevel.f_ConvertIntToString(node["opening_level"].AsInt);
			m_OpenningLevel.f_SetStringValue(tempValue);
		}
    	if (node["star_list"] != null)
        {
            m_StarManager.f_SetStarListFromSavedString((string) node["star_list"]);
        }

        if (node["book_list"] != null)
        {      
			m_UserSkillDataManager.f_SetDataFromSaving((string) node["book_list"]);
        }
        
        // The purchase manager reads its own fields from the whole node.
        m_PurchaseManager.f_Public_SetSavingString(node);
        
        // Old  data
        if (node["tong_so_vang"] != null)
        {      
			m_TotalCoins.f_SetStringValue((string) node["tong_so_vang"]);
        }
        
        if (node["tong_so_nang_luong"] != null)
        {      
			m_TotalEnergy.f_SetStringValue((string) node["tong_so_nang_luong"]);
			
			if(m_TotalEnergy.m_Value>=5)
			{
				m_IsWaitingTime=false;
				m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
			}
        }
        
         if (node["tong_so_ngoc"] != null)
        {      
			m_TotalRunes.f_SetStringValue((string) node["tong_so_ngoc"]);
        }
        
        
        if (node["tong_thoi_gian"] != null)
        {      
			m_TotalTimesPlayGame.f_SetStringValue((string) node["tong_thoi_gian"]);
        }
        
        if (node["tong_so_tien"] != null)
        {      
			m_TotalTimesCashSpend.f_SetStringValue((string) node["tong_so_tien"]);
        }
        
         if (node["tong_cap_do"] != null)
        {      
			m_OpenningLevel.f_SetStringValue((string) node["tong_cap_do"]);
        }

		if (node["extend_data"] != null)
		{
			m_ExtendDataType = (DATA_EXTEND_TYPE)node["extend_data"].AsInt;
		}
		
		// Here banned is a JSON boolean, unlike the cloud path, which expects the string Y.
		m_IsBanned=node["banned"].AsBool;
		
		// detect cheating
		if(m_OpenningLevel.m_Value<=20)
		{
			// With the opening level at 20 or below, a coin or rune total above 49876 sets the
			// banned flag regardless of what the save said.
			if(m_TotalCoins.m_Value>49876||m_TotalRunes.m_Value>49876)
			{
				m_IsBanned=true;
			}
		}
		
		m_AlreadyLoginFacebook = node["facebook"].AsBool;
		
		m_IsDisableRateUs = node["disable_rateus"].AsBool;
		
		m_IsAlreadyBuy = node["already_buy"].AsBool;

		m_BoosterDataManager.f_SetDataFromSaving((string) node["booster"]);
		
		m_Language=(LANGUAGE)node["language"].AsInt;

		instance.m_FriendDataManager.f_SetSavingString(node);
		
		// Music and sound effects are applied to the sound controller right away, not just stored.
		if(node["music"].AsBool)
		{
			cSoundController.Instance.f_TurnOnBGMusic();
		}
		else
		{
			cSoundController.Instance.f_TurnOffBGMusic();
		}
		
		if(node["sfx"].AsBool)
		{
			cSoundController.Instance.f_TurnOnSFX();
		}
		else
		{
			cSoundController.Instance.f_TurnOffSFX();
		}
		
		if(node["notification"].AsBool)
		{
			m_HasNotification=true;
		}
		else
		{
			m_HasNotification=false;
		}

		
		// Assumes a countdown is running and lets the catch-up at the end decide. With no usable
		// date_time the start is now, so the catch-up credits nothing and, at full energy, ends
		// waiting.
		m_IsWaitingTime=true;
		bool isGotTime=false;
		if (node["date_time"] != null)
		{      
			string timeString=node["date_time"];
			if(timeString.Length>0 && timeString!="none")
			{
				isGotTime=true;
				// date_time is Year_Month_Day_Hour_Minute_Second with unpadded numbers, as the
				// generators write it; fewer than six tokens throws.
				char[] delimiters = new char[] {'_'};
                string[] tokens = timeString.Split(delimiters);
                
				int year =int.Parse(tokens[0]);
				int month =int.Parse(tokens[1]);
				int day =int.Parse(tokens[2]);
				int hour =int.Parse(tokens[3]);
				int minute =int.Parse(tokens[4]);
				int second =int.Parse(tokens[5]);
                m_WaitingTime_DateTime = new DateTime(year, month, day, hour, minute, second);
			}
        }
        
		if(!isGotTime)
		{
			m_WaitingTime_DateTime = DateTime.Now;
		}
		
		// Applies the time passed since date_time to energy and marks time as available, which
		// lets Update start counting.
		f_SetCurrentDateTimeFromServer(System.DateTime.Now);
    }
    
    public void f_Public_SetDataFromCloud(string data, DATA_EXTEND_TYPE extendType)
    {
		// An empty string skips all parsing, but the catch-up and the extend type below still run;
		// a null data throws at ToString.
		if(data.ToString()==string.Empty)
		{
			cLog.Instance.f_Debug("Data From Cloud Is Empty");
		}
		else
		{
			var uncompressedJSONData = data.ToString();
			cLog.Instance.f_Debug("Load Data From Cloud data = " + uncompressedJSONData.ToString());

			JSONNode node = JSON.Parse(uncompressedJSONData.ToString());
			
			// Profiles built by f_GenerateSavingData_ForCloud carry only the tong_ keys,
			// star_list, book_list and date_time, so for those this block is skipped and the tong_
			// values apply.
			if (node["total_coins"] != null)
			{
				string tempValue = m_TotalCoins.f_ConvertIntToString(node["total_coins"].AsInt);
				m_TotalCoins.f_SetStringValue(tempValue);
				
				tempValue = m_TotalEnergy.f_ConvertIntToString(node["total_energy"].AsInt);
				m_TotalEnergy.f_SetStringValue(tempValue);

				if(m_TotalEnergy.m_Value>=5)
				{
					m_IsWaitingTime=false;
					m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
				}
				
				tempValue = m_TotalRunes.f_ConvertIntToString(node["total_runes"].AsInt);
				m_TotalRunes.f_SetStringValue(tempValue);
				
				tempValue = m_TotalTimesPlayGame.f_ConvertIntToString(node["total_play"].AsInt);
				m_TotalTimesPlayGame.f_SetStringValue(tempValue);
				
				tempValue = m_TotalTimesCashSpend.f_ConvertIntToString(node["total_cash"].AsInt);
				m_TotalTimesCashSpend.f_SetStringValue(tempValue);
				
				tempValue = m_OpenningLevel.f_ConvertIntToString(node["opening_level"].AsInt);
				m_OpenningLevel.f_SetStringValue(tempValue);
			}
			if (node["star_list"] != null)
			{
				m_StarManager.f_SetStarListFromSavedString((string) node["star_list"]);
			}

			if (node["book_list"] != null)
			{      
				m_UserSkillDataManager.f_SetDataFromSaving((string) node["book_list"]);
			}
			
	        // Old  data
	        if (node["tong_so_vang"] != null)
	        {      
				m_TotalCoins.f_SetStringValue((string) node["tong_so_vang"]);
	        }
	        
	        if (node["tong_so_nang_luong"] != null)
	        {      
				m_TotalEnergy.f_SetStringValue((string) node["tong_so_nang_luong"]);
				
				if(m_TotalEnergy.m_Value>=5)
				{
					m_IsWaitingTime=false;
					m_TotalEnergy.f_SetStringValue(m_DefaultEnergy);
				}
	        }
	        
	        if (node["tong_so_ngoc"] != null)
	        {      
				m_TotalRunes.f_SetStringValue((string) node["tong_so_ngoc"]);
	        }
	        
	        
	        if (node["tong_thoi_gian"] != null)
	        {      
				m_TotalTimesPlayGame.f_SetStringValue((string) node["tong_thoi_gian"]);
	        }
	        
	        if (node["tong_so_tien"] != null)
	        {      
				m_TotalTimesCashSpend.f_SetStringValue((string) node["tong_so_tien"]);
	        }
	        
	         if (node["tong_cap_do"] != null)
	        {      
				m_OpenningLevel.f_SetStringValue((string) node["tong_cap_do"]);
	        }
	        
	        // Only the exact string Y bans; a missing, empty or any other value clears the flag.
	        string isBan=node["banned"];
	        if(isBan==null||isBan.Length==0)
	        {
				m_IsBanned=false;
	        }
	        else if(isBan=="Y"){
		        m_IsBanned=true;
		    }
		    else
		    {
		    	m_IsBanned=false;
		    }
	        
	        // Same countdown handling as the local load: assume waiting and let the final catch-up
	        // settle it.
	        m_IsWaitingTime=true;
			bool isGotTime=false;
			if (node["date_time"] != null)
			{      
				string timeString=node["date_time"];
				if(timeString.Length>0 && timeString!="none")
				{
					isGotTime=true;
					char[] delimiters = new char[] {'_'};
	                string[] tokens = timeString.Split(delimiters);
	                
					int year =int.Parse(tokens[0]);
					int month =int.Parse(tokens[1]);
					int day =int.Parse(tokens[2]);
					int hour =int.Parse(tokens[3]);
					int minute =int.Parse(tokens[4]);
					int second =int.Parse(tokens[5]);
	                m_WaitingTime_DateTime = new DateTime(year, month, day, hour, minute, second);
				}
	        }
	        
			if(!isGotTime)
			{
				m_WaitingTime_DateTime = DateTime.Now;
			}
			// After a non-empty cloud load the tutorial is marked not done.
			cTutorialController.Instance.f_SetTutorialDone(false);
		}
		f_SetCurrentDateTimeFromServer(System.DateTime.Now);

		// Stored last, so it is set even when the data was empty.
		m_ExtendDataType = extendType;
    }

    public void f_Public_CreateNotification()
    {
		if(!m_HasNotification)
			return;
			
		if(m_TotalEnergy.m_Value>=5)
		{
			return;
		}
    }
    
	//generate saving data ///
	private string f_GenerateSavingData_ForCloud()
	{
		// Hand-built JSON: values are joined inside quotes without escaping, so each saving string
		// must be free of quotes and backslashes. Totals appear only under the tong_ keys, as
		// holder strings.
		string json="{";
        json += "\"tong_so_vang\":\"" + m_TotalCoins.f_GetStringValue() + "\",";
        json += "\"tong_so_nang_luong\":\"" + m_TotalEnergy.f_GetStringValue() + "\",";
        json += "\"tong_so_ngoc\":\"" + m_TotalRunes.f_GetStringValue() + "\",";
        json += "\"tong_thoi_gian\":\"" + m_TotalTimesPlayGame.f_GetStringValue() + "\",";
        json += "\"tong_so_tien\":\"" + m_TotalTimesCashSpend.f_GetStringValue() + "\",";
        json += "\"tong_cap_do\":\"" + m_OpenningLevel.f_GetStringValue() + "\",";
        json += "\"star_list\":\"" + m_StarManager.f_GetStarListForSaving() + "\",";
        json += "\"book_list\":\"" + m_UserSkillDataManager.f_GetDataForSaving() + "\",";
        
        if(m_IsWaitingTime)
		{
        	// Unpadded fields joined by underscores to match the loaders' split; "none" when no
        	// countdown runs, which the loaders treat as no timestamp.
        	json+="\"date_time\":\""+m_WaitingTime_DateTime.Year+"_"+m_WaitingTime_DateTime.Month+"_"+m_WaitingTime_DateTime.Day+"_"+m_WaitingTime_DateTime.Hour+"_"+m_WaitingTime_DateTime.Minute+"_"+m_WaitingTime_DateTime.Second + "\"";
		}
		else
		{
			json+="\"date_time\":\"none\"";
		}
        
		json+="}";
		
		return json;
	}
	
	private string f_GenerateSavingData_ForLocal()
	{
		string json="{";
        // Carries the cloud fields plus tutorial, booster, language, helper, udid, extend type,
        // purchase, flags and sound settings; helper and purchase go in without quotes, so their
        // saving strings must already be JSON values.
        json += "\"tutorial\":" + cTutorialController.Instance.f_GetTutorialNumber() + ",";
        json += "\"booster\":\"" + m_BoosterDataManager.f_GetDataForSaving() + "\",";
        json += "\"language\":" + (int)m_Language + ",";
        json += "\"helper\":" + Instance.m_FriendDataManager.f_GetSavingString() + ",";
        json += "\"udid\":\"" + cServerConnector.Instance.AnonymousToken + "\",";
        
        json += "\"tong_so_vang\":\"" + m_TotalCoins.f_GetStringValue() + "\",";
        json += "\"tong_so_nang_luong\":\"" + m_TotalEnergy.f_GetStringValue() + "\",";
        json += "\"tong_so_ngoc\":\"" + m_TotalRunes.f_GetStringValue() + "\",";
        json += "\"tong_thoi_gian\":\"" + m_TotalTimesPlayGame.f_GetStringValue() + "\",";
        json += "\"tong_so_tien\":\"" + m_TotalTimesCashSpend.f_GetStringValue() + "\",";
        json += "\"tong_cap_do\":\"" + m_OpenningLevel.f_GetStringValue() + "\",";
        json += "\"star_list\":\"" + m_StarManager.f_GetStarListForSaving() + "\",";
        json += "\"book_list\":\"" + m_UserSkillDataManager.f_GetDataForSaving() + "\",";

		json += "\"extend_data\":" + (int)m_ExtendDataType + ",";
		
		json += "\"purchase\":" + m_PurchaseManager.f_Public_GetSavingString() + ",";
		
		if(m_IsBanned)
		{
			json += "\"banned\":true,";
		}
		else{
		    json += "\"banned\":false,";
		}
		
		if (m_AlreadyLoginFacebook)
		{
			json += "\"facebook\":true,";
		}
		else
		{
			json += "\"facebook\":false,";
		}

		if (m_IsDisableRateUs)
		{
			json += "\"disable_rateus\":true,";
		}
		else
		{
			json += "\"disable_rateus\":false,";
		}

		if (m_IsAlreadyBuy)
		{
			json += "\"already_buy\":true,";
		}
		else
		{
			json += "\"already_buy\":false,";
		}

		// Music and sfx are stored as "on" flags, the inverse of the sound controller's pause and
		// stop fields.
		if (cSoundController.Instance.isPauseBGMusic)
		{
			json += "\"music\":false,";
		}
		else
		{
			json += "\"music\":true,";
		}

		if (cSoundController.Instance.isStopSFX)
		{
			json += "\"sfx\":false,";
		}
		else
		{
			json += "\"sfx\":true,";
		}
		
		if (m_HasNotification)
		{
			json += "\"notification\":true,";
		}
		else
		{
			json += "\"notification\":false,";
		}
		
        if(m_IsWaitingTime)
		{
        	json+="\"date_time\":\""+m_WaitingTime_DateTime.Year+"_"+m_WaitingTime_DateTime.Month+"_"+m_WaitingTime_DateTime.Day+"_"+m_WaitingTime_DateTime.Hour+"_"+m_WaitingTime_DateTime.Minute+"_"+m_WaitingTime_DateTime.Second + "\"";
		}
		else
		{
			json+="\"date_time\":\"none\"";
		}
        
		json+="}";
	
		return json;
	}

	private string f_GenerateAndEncryptSavingData_ForCloud()
    {
    	// Turns the cloud JSON into Base64 of its UTF-8 bytes; unlike the local save, it does not
    	// go through StringCipher.
    	string json=f_GenerateSavingData_ForCloud();
		byte[] plainText = System.Text.Encoding.UTF8.GetBytes(json);		
		string cipherJSON = Convert.ToBase64String(plainText);
		
    	return cipherJSON;
    }

	//----generate saving data-----///
	
	private static Dictionary<string, int> av;
}
