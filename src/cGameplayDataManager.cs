/*
 * Routes gameplay queries to one of three data sources: normal levels, element levels, or one
 * battle map. The source is chosen by the last call to f_SetPlayingLevel_ForNormalGameplay,
 * f_SetPlayingLevel_ForElementGameplay or f_SetMapType_ForBattleGameplay, which stores it in
 * m_CurrentGameplayData and records its kind in m_GameplayDataType. Normal and element data are
 * filled later through the f_SetData_For methods, while the constructor parses battle data for
 * every map up front. Most other methods only forward to the selected source, so one of the three
 * selection calls must run first; the element-only queries skip the selection and always read the
 * element data.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGameplayDataManager
{
    //them data cho normal game play
    public cNormalGameplayData m_NormalGameplayData;
    //them data cho element game play
    public cElementGameplayData m_ElementGameplayData;
    //them data cho battle game play
    public cBattleGameplayData m_BattleGameplayData;
    /// <summary>
    /// One parsed battle dataset per entry of cGlobalSettings.Instance.m_BattleSettingsJSON,
    /// indexed by map ID; f_SetMapType_ForBattleGameplay picks its entry from here.
    /// </summary>
    private cBattleGameplayData[] m_BattleGameplayDataArray;

    /// <summary>
    /// Null until a selection method runs; the forwarding methods below dereference it directly, so
    /// calling them earlier throws NullReferenceException.
    /// </summary>
    private cGameplayDataBase m_CurrentGameplayData;
    private GAMEPLAY_DATA_TYPE m_GameplayDataType;//the playing gameplay data type

    public cGameplayDataManager()
    {
        m_NormalGameplayData = new cNormalGameplayData();
        m_ElementGameplayData = new cElementGameplayData();

        //battle data
        m_BattleGameplayDataArray = new cBattleGameplayData[cGlobalSettings.Instance.m_BattleSettingsJSON.Length];

        // The array index doubles as the map ID passed to f_ParsingData, so map i is parsed from
        // the i-th settings asset.
        for (int i = 0; i < cGlobalSettings.Instance.m_BattleSettingsJSON.Length; i++)
        {
            m_BattleGameplayDataArray[i] = new cBattleGameplayData();
            m_BattleGameplayDataArray[i].f_ParsingData(i, cGlobalSettings.Instance.m_BattleSettingsJSON[i].text);
        }
        //end battle data
    }

    //bo sung ham goi cua normal gameplay
    public void f_SetData_ForNormalGamePlay(int levelID, string text)
    {
        m_NormalGameplayData.f_ParsingData(levelID,text);
    }

    //bo sung ham goi de set data element
    public void f_SetData_ForElementGamePlay(string text)
    {
        m_ElementGameplayData.f_ParsingData(text);
    }
    public bool f_HasData(int levelID)
    {
        return m_CurrentGameplayData.f_HasData(levelID);
    }

    public void f_ResetRewards()
    {
        m_CurrentGameplayData.f_ResetRewards();
    }

    public GAMEPLAY_DATA f_GetData_PlayingLevel()
    {
        return m_CurrentGameplayData.f_GetData_PlayingLevel();
    }

    public GAMEPLAY_DATA_TYPE f_GetGameplayDataType()
    {
        return m_GameplayDataType;
    }

    //f ham bo sung de set playing level cho normalgameplay
    public void f_SetPlayingLevel_ForNormalGameplay(int playingLevel)
    {
        // The source is assigned before f_SetPlayingLevel so the level applies to the normal data,
        // and every later forwarding call reaches that same object.
        m_CurrentGameplayData = m_NormalGameplayData;
        m_CurrentGameplayData.f_SetPlayingLevel(playingLevel);
        m_GameplayDataType = GAMEPLAY_DATA_TYPE.NORMAL;
    }
    //f set playing level chi danh rieng cho Element Gameplay
    public void f_SetPlayingLevel_ForElementGameplay(int playingLevel)
    {
        m_CurrentGameplayData = m_ElementGameplayData;
        m_CurrentGameplayData.f_SetPlayingLevel(playingLevel);
        m_GameplayDataType = GAMEPLAY_DATA_TYPE.ELEMENT;
    }
    //battle gameplay data
    public void f_SetMapType_ForBattleGameplay(int mapID)
    {
        // mapID must lie between 0 and the number of battle settings assets minus one, or the
        // array access throws; a battle map always plays level 0.
        m_BattleGameplayData = m_BattleGameplayDataArray[mapID];
        m_CurrentGameplayData = m_BattleGameplayData;
        m_CurrentGameplayData.f_SetPlayingLevel(0);
        m_GameplayDataType = GAMEPLAY_DATA_TYPE.BATTLE;
    }

    //doi huong tra ve cho get playing level tuy theo loai game dang choi
    public int f_GetPlayingLevel()
    {
        // Returns -1 instead of throwing when no selection method has run yet, so callers can test
        // for nothing playing.
        if (m_CurrentGameplayData == null)
        {
            return -1;
        }
        return m_CurrentGameplayData.f_GetPlayingLevel();
    }
    public void f_InitNewCollectDataForCurrentLevel()
    {
        m_CurrentGameplayData.f_InitNewCollectDataForCurrentLevel();
    }

    public GAMEPLAY_DATA f_GetData(int level)
    {
        return m_CurrentGameplayData.f_GetData(level);
    }

    public GEM_TYPE f_GenerateBoosterX3()
    {
        return m_CurrentGameplayData.f_GenerateBoosterX3();
    }

    public List<COLLECT_DATA> f_GetCurrentCollectDataList()
    {
        return m_CurrentGameplayData.f_GetCurrentCollectDataList();
    }

    public bool f_IsCollectGem(GEM_TYPE gemType)
    {
        return m_CurrentGameplayData.f_IsCollectGem(gemType);
    }

    public bool f_CalculateCollectGem(GEM_TYPE gemType)
    {
        return m_CurrentGameplayData.f_CalculateCollectGem(gemType);
    }

    public bool f_CalculateCollectMapItem(MAP_ITEM_TYPE mapItemType)
    {
        return m_CurrentGameplayData.f_CalculateCollectMapItem(mapItemType);
    }

    public GEM_TYPE f_GetRandomGemType(bool isGenerateBringDownItem)
    {
        return m_CurrentGameplayData.f_GetRandomGemType(isGenerateBringDownItem);
    }

    public GEM_TYPE[,] f_GenerateGemData()
    {
        return m_CurrentGameplayData.f_GenerateGemData();
    }

    public GEM_TYPE f_GetBoosterX3()
    {
        return m_CurrentGameplayData.f_GetBoosterX3();
    }

    public bool f_IsCollectDone()
    {
        return m_CurrentGameplayData.f_IsCollectDone();
    }


    //Bo sung ham goi ten ba random 4 element
    public List<string> f_GetOpenningElementNameList()
    {
        // Reads the element data directly, even while normal or battle data is selected.
        return m_ElementGameplayData.f_GetOpenningElementNameList();
    }
    //Su dung ham nay de lay remaintime cua element trong file data
    public int f_GetElementRemainTime(int id)
    {
        return m_ElementGameplayData.f_GetElementRemainTime(id);
    }

    public MONSTER_SKILL_INFO f_GetMonsterSkillInfo(int level)
    {
        // Forwards to f_GetMonsterData on the selected source, whose name differs from this
        // method's.
        return m_CurrentGameplayData.f_GetMonsterData(level);
    }

    public GEM_TYPE f_GenerateBringDownItem()
    {
        return m_CurrentGameplayData.f_GenerateBringDownItem();
    }

    public List<BRING_DOWN_ITEM_DATA> f_GetCurrentBringDownItemDataList()
    {
        return m_CurrentGameplayData.f_GetCurrentBringDownItemDataList();
    }
    public bool f_CalculateCollectBringDownItem(GEM_TYPE gemType)
    {
        return m_CurrentGameplayData.f_CalculateCollectBringDownItem(gemType);
    }
    public void f_CleanBringDownItemOnScreen()
    {
        m_CurrentGameplayData.f_CleanBringDownItemOnScreen();
    }
}
