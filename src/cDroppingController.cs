using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------
public class cDroppingController
{
  struct DROPPING_GEM_COLUMN
  {
    public List<cDroppingGem> m_DroppingList;
  }

  //--------------------
  cGem[,] m_GemMatrix;

  cMap m_Map;

  Vector2i m_BoardSize;
  Vector2i m_GemSize;

  cPositionController m_PositionController;
  cBejeweledController m_BejeweledController;

  int m_TotalDroppingGem;//So gem ma no dang roi, truoc khi no duoc dat position thuc te so voi o nhan.
  int m_TotalBouncingGem;//Cac hight hoac goc duoc set animation DROPPING, nhung khi het dropping
  //ma chang den va return value nay = 0, thi move toi

  int m_TotalBringDownItemFromStart;
  int m_MaxGemInColumn;
  NEW_GEM_GENERATE_CONTROL_TYPE m_NewGemGenerateControlType;

  DROPPING_GEM_COLUMN[] m_DroppingColumnArray;//So gem generate ve sau, min(so gem, .......)

  //Global data
  int[] m_RemainNumberDroppingGemArray;//Total gem structure to drop
  int[] m_TotalGemInColumnArray;

  //--------------------
  public cDroppingController()
  {
    m_PositionController = cPositionController.Instance;
    m_BejeweledController = cBejeweledController.Instance;
  }

  //---
  private static cDroppingController instance = null;

  public static cDroppingController Instance
  {
    get
    {
      if (instance == null)
      {
        instance = new cDroppingController();
      }
      return instance;
    }
  }
  //--------------



  //------------------------------------------------
  public void f_SetGemMatrix(cGem[,] gemMatrix)
  {
    m_GemMatrix = gemMatrix;
  }

  //--------------
  public void f_InitNewGame(cMap map)
  {
    m_Map = map;

    m_BoardSize = cGlobalSettings.Instance._BoardSize;
    m_GemSize = cGlobalSettings.Instance._GemSize;

    m_RemainNumberDroppingGemArray = new int[this.m_BoardSize.width];
    m_DroppingColumnArray = new DROPPING_GEM_COLUMN[this.m_BoardSize.width];
    m_TotalGemInColumnArray = new int[this.m_BoardSize.width];

    m_TotalDroppingGem = 0;
    m_TotalBouncingGem = 0;
    m_MaxGemInColumn = 0;

    for (int column = 0; column < m_BoardSize.width; column++)
    {
      m_RemainNumberDroppingGemArray[column] = 0;
      m_DroppingColumnArray[column].m_DroppingList = new List<cDroppingGem>();

      m_TotalGemInColumnArray[column] = 0;
      // Counts the playable (non-space) cells per column. The largest count feeds the bring-down
      // spawn threshold.
      for (int row = 0; row < m_BoardSize.height; row++)
      {
        if (m_Map.f_IsSpaceType(column, row) == false)
        {
          m_TotalGemInColumnArray[column]++;
        }
      }

      if (m_TotalGemInColumnArray[column] > m_MaxGemInColumn)
      {
        m_MaxGemInColumn = m_TotalGemInColumnArray[column];
      }
    }
  }

  public void f_SetNewGemGenerateControlType(NEW_GEM_GENERATE_CONTROL_TYPE type)
  {
    m_NewGemGenerateControlType = type;

    // Counts the bring-down items for the level once. This count decides when
    // BLACK_HOLE_AND_BRING_DOWN_ITEM mode turns back to NORMAL.
    m_TotalBringDownItemFromStart = cDataManager.Instance.m_GameplayDataManager.f_GetCurrentBringDownItemDataList().Count;
  }

  //--------------
  public void f_UploadResource()
  {
    for (int column = 0; column < m_BoardSize.width; column++)
    {
      List<cDroppingGem> list = m_DroppingColumnArray[column].m_DroppingList;
      for (int index = 0; index < list.Count; index++)
      {
        list[index].f_UnloadResource();
      }
    }
  }

  //------------------------------------------------
  //Update pixels, Speed, Acceleration of moving Gems ////OK
  public void f_Update()
  {
    if (m_DroppingColumnArray.Length == 0)
    {
      return;
    }

    //------------------------------------------Update dropping gem
    for (int column = 0; column < m_BoardSize.width; column++)
    {
      // Runs backward so that if an entry leaves the list during its own update, the entries not
      // yet visited keep their indices.
      for (int index = m_DroppingColumnArray[column].m_DroppingList.Count - 1; index >= 0; index--)
      {
        m_DroppingColumnArray[column].m_DroppingList[index].f_Update();
      }
    }

    //------------------------------------------Tao gem moi cho tung cot neu con
    for (int column = 0; column < m_BoardSize.width; column++)
    {
      if (m_RemainNumberDroppingGemArray[column] > 0)
      {
        // Generates as many pending gems as the spawn rules allow this frame. The remainder stays
        // counted and is retried on the next update.
        while (m_RemainNumberDroppingGemArray[column] > 0)
        {
          if (f_GenerateAndInsertDroppingGemToLast(column) == true)
          {
            m_RemainNumberDroppingGemArray[column]--;

          }
          else
          {
            break;
          }
        }
      }
    }
  }

  //------------------------------------------------
  public bool f_DroppingDone()
  {
    // Dropping is finished only when no gem is falling and none is bouncing.
    if ((m_TotalDroppingGem == 0) && (m_TotalBouncingGem == 0))
    {
      return true;
    }
    return false;
  }

  //------------------------------------------------
  public bool f_HasDropping(int column)
  {
    if (m_DroppingColumnArray[column].m_DroppingList.Count > 0)
    {
      return true;
    }
    return false;
  }


  //--------------
  //Cuoi ham nay goi check function
  public void f_AddNewDropGemAtDestroyLocation(Vector2i location, bool isMapItem = false /*Apple hoac muc nuoc*/)
  {
    int column = location.x;

    //1. Kiem tra hien tai so gem phia tren neu co la gem tot -----> Add dropping gem, and Re calculate
    int checkReturn = f_AddNomalGemAboveDestroyGemIntoDropList(location);
    // Map items do not ask for a replacement gem from the top.
    if (isMapItem == false /*do not count Itemlocation;s gem*/)
    {
      m_RemainNumberDroppingGemArray[column]++;//Chuan bi tao ra cac gem moi
    }

    bool insertNewDroppingGemIntotail = false;

    // New gems are spawned from the top only when nothing blocks the column above the cleared
    // cell. Otherwise the pending count waits for later updates.
    if (checkReturn == 0)
    {
      //2. Vong while thu can tao gem moi
      while (m_RemainNumberDroppingGemArray[column] > 0)
      {
        if (f_GenerateAndInsertDroppingGemToLast(column) == true)
        {
          insertNewDroppingGemIntotail = true;
          m_RemainNumberDroppingGemArray[column]--;

        }
        else
        {
          break;
        }
      }
    }

    // Inserting a gem already recalculates targets, so recalculation is only needed here when
    // nothing new was appended.
    if (insertNewDroppingGemIntotail == false)
    {
      f_ReCalculateLocationYForDroppingGems(column);
    }
  }

  //------------------
  public cGem f_DestroyDroppingGemAtPosition(Vector2i position)
  {
    int column = m_PositionController.f_ConvertXPositionToXLocation(position.x);
    if (column == -1)
    {
      return null;
    }

    cGem gem = null;
    int index = -1;
    for (int i = 0; i < m_DroppingColumnArray[column].m_DroppingList.Count; ++i)
    {
      if (m_DroppingColumnArray[column].m_DroppingList[i].rect.Contains(position.vector2))
      {
        index = i;
        m_DroppingColumnArray[column].m_DroppingList[i].f_Destroy();
        gem = m_DroppingColumnArray[column].m_DroppingList[i].gem;
        break;
      }
    }

    if (index == -1)
    {
      return null;
    }

    //Nhung gem phia duoi cung column do, 
    for (int i = index + 1; i < m_DroppingColumnArray[column].m_DroppingList.Count; i++)
    {
      int theLocationY = f_FindLocationY(m_DroppingColumnArray[column].m_DroppingList[i].gem.center, m_DroppingColumnArray[column].m_DroppingList[(i - 1)].toLocationY - 1, column);
      m_DroppingColumnArray[column].m_DroppingList[i].f_SetToYLocationAndWaiting(theLocationY);
    }

    return gem;
  }

  public void f_GemSwitchToOthers(Vector2i location)
  {
    // Asks for one extra new gem in this column. It is spawned from the top on a later update.
    m_RemainNumberDroppingGemArray[location.x]++;
  }

  //-----------------------
  //Check Column do cho cac Nail/Label/hole, 
  //Ngoai ra check tat ca cac loai State cua GEM va case Column Generator
  int f_FindLocationY(Vector2i position, int toY, int column)
  {
    Vector2i location = m_PositionController.f_ConvertPositionToLocation(position.x, position.y);
    // Spawned gems start one gem height above row 0, so their row can be negative. Clamping lets
    // the scan start at the top row.
    if (location.y < 0)
    {
      location.y = 0;
    }

    //Di tu tren xuong, vi tri dau tien gap spec thi stop lai.
    int resultLocationY = toY;
    // Walks down from the gem's current row and stops at the first cell it cannot enter. That is a
    // cell nothing drops through, or a non-space cell holding a gem that is settled, bouncing,
    // frozen or being destroyed.
    for (int row = location.y; row <= toY; row++)
    {
      bool check = false;

      if (m_Map.f_IsCanDropThrow(column, row) == false)
      {
        check = true;
      }
      else if (m_Map.f_IsSpaceType(column, row) == false)
      {
        if ((m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.NORMAL)
                 ||(m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.BOUNCE)
                 ||(m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.FREEZE)
                 ||(m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.DESTROYING_BY_MAGIC_GEM)                 
                 ||(m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.DESTROYING)
                 ||(m_GemMatrix[column, row].gemVisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY))
        {
          check = true;
        }
      }

      if (check == true)
      {
        resultLocationY = row - 1;
        break;
      }
    }

    // Then walks back up so the target is never a space cell. If every row in range is space, the
    // unadjusted result is returned.
    for (int row = resultLocationY; row >= location.y; row--)
    {
      if (m_Map.f_IsSpaceType(column, row) == false)
      {
        return row;
      }
    }
    return resultLocationY;
  }

  //--------------------
  //Dat lai cac Y location cho cac gem, de chung roi dung khong bi chen nhau, theo thu tu tron re
  void f_ReCalculateLocationYForDroppingGems(int column)
  {
    if (m_DroppingColumnArray[column].m_DroppingList.Count == 0)
    {
      return;
    }

    int resultLocationY = m_BoardSize.height - 1;

    Vector2i position = m_DroppingColumnArray[column].m_DroppingList[0].gem.center;
    resultLocationY = f_FindLocationY(position, m_BoardSize.height - 1, column);

    m_DroppingColumnArray[column].m_DroppingList[0].f_SetToLocationY(resultLocationY);


    // Each later entry is capped at one row above the previous entry's target, so no two dropping
    // gems ever aim for the same row.
    for (int index = 1; index < m_DroppingColumnArray[column].m_DroppingList.Count; index++)
    {
      position = m_DroppingColumnArray[column].m_DroppingList[index].gem.center;
      resultLocationY = f_FindLocationY(position, m_DroppingColumnArray[column].m_DroppingList[(index - 1)].toLocationY - 1, column);

      m_DroppingColumnArray[column].m_DroppingList[index].f_SetToLocationY(resultLocationY);
    }
  }

  //--------------
  //phai neo ben tren no len sau roi
  void f_InsertNewDroppingGem(cDroppingGem droppingGem, int column)
  {
    //Nếu nó thuộc layer đã bị break rồi, thì cho nó roi tức thì, cho nên đặt delay = 0
    for (int index = 0; index < m_DroppingColumnArray[column].m_DroppingList.Count; index++)
    {
      // The list is kept bottom-first. A gem whose top is at or below an entry's bottom is already
      // inside the board flow, so it goes in ahead of that entry and falls at once with zero
      // delay.
      if (droppingGem.rect.y >= m_DroppingColumnArray[column].m_DroppingList[index].bottomY)
      {
        droppingGem.f_SetDelayTime(0);

        m_DroppingColumnArray[column].m_DroppingList.Insert(index, droppingGem);
        f_ReCalculateLocationYForDroppingGems(column);
        m_TotalDroppingGem++;
        return;
      }
    }

    //----------Add last
    float oneGemDelayTime = 0.05f;
    float newGemdelayTime = 0;

    int count = m_DroppingColumnArray[column].m_DroppingList.Count;
    if (count > 0)
    {
      newGemdelayTime = newGemdelayTime + m_DroppingColumnArray[column].m_DroppingList[m_DroppingColumnArray[column].m_DroppingList.Count - 1].f_GetRemainDelayTime();
    }
    newGemdelayTime = newGemdelayTime + oneGemDelayTime;

    droppingGem.f_SetDelayTime(newGemdelayTime);

    m_DroppingColumnArray[column].m_DroppingList.Add(droppingGem);
    f_ReCalculateLocationYForDroppingGems(column);
    m_TotalDroppingGem++;
  }

  //Tao mot nhom gem dropping de roi xuong OK
  int f_AddNomalGemAboveDestroyGemIntoDropList(Vector2i locationOfDestroyedGem)
  {
    for (int i = locationOfDestroyedGem.y - 1; i >= 0; i--)
    {
      if (m_Map.f_IsCanDropThrow(locationOfDestroyedGem.x, i) == false)
      {
        // A blocker at row i returns i + 1, which is at least 1. So 0 means only that the scan
        // reached the top with nothing blocking.
        return i + 1;
      }
      else
      {
        if (m_GemMatrix[locationOfDestroyedGem.x, i].f_Is(CHECK_TYPE.EXIST) == false)//Khong ton tai thi ko move
        {
          continue;
        }
        else
        {
          if (m_GemMatrix[locationOfDestroyedGem.x, i].f_Is(CHECK_TYPE.CAN_BE_DROP) == false)
          {
            return i + 1;
          }
          else
          {
            if (m_GemMatrix[locationOfDestroyedGem.x, i].gemVisibleState == GEM_VISIBLE_STATE.BOUNCE)
            {
              // The gem is lifted out while bouncing, so its bounce is switched off before it
              // becomes a dropper.
              m_GemMatrix[locationOfDestroyedGem.x, i].f_SetVisibleState(GEM_VISIBLE_STATE.BOUNCE, false);
            }

            cDroppingGem droppingGem = new cDroppingGem(m_GemMatrix[locationOfDestroyedGem.x, i], locationOfDestroyedGem.x, m_Map);

            // The cell gets an empty cGem so later scans see it as not existing.
            m_GemMatrix[locationOfDestroyedGem.x, i] = new cGem();

            f_InsertNewDroppingGem(droppingGem, locationOfDestroyedGem.x);
          }
        }
      }
    }

    return 0;
  }

  //--------------
  //Khi x an set bounce cho y position OK
  bool f_GenerateAndInsertDroppingGemToLast(int column)
  {
    int droppingArrayCount = m_DroppingColumnArray[column].m_DroppingList.Count;

    cGem lastGem = null;
    int lastToY = m_BoardSize.height - 1;

    if (droppingArrayCount > 0)
    {
      lastGem = m_DroppingColumnArray[column].m_DroppingList[droppingArrayCount - 1].gem;
      lastToY = m_DroppingColumnArray[column].m_DroppingList[droppingArrayCount - 1].toLocationY - 1;
    }

    bool checkCanGenerate = false;
    // A new gem is only spawned when the column has no droppers, or when the last dropper's top is
    // below the board's top y. This keeps spawned gems from overlapping at the spawn point.
    if ((droppingArrayCount == 0) || ((lastGem != null) && (lastGem.rect.y > cGlobalSettings.Instance.m_BoardY)))
    {
      // Generation needs the first non-space cell reachable from the top to be DESTROYED. A
      // blocking cell or a live gem there stops it.
      for (int i = 0; i <= lastToY; i++)
      {
        if (m_Map.f_IsCanDropThrow(column, i) == false)
        {
          break;
        }
        else
        {
          if (m_Map.f_IsSpaceType(column, i) == false)
          {
            if (m_GemMatrix[column, i].gemVisibleState == GEM_VISIBLE_STATE.DESTROYED)
            {
              checkCanGenerate = true;
            }
            break;
          }
        }
      }
    }

    if (checkCanGenerate == true)
    {
      GEM_TYPE type = f_ControlGenerateNewGem(column);
      cGem gem = new cGem(type);

      if (GS_GamePlay.Instance.f_IsGetTimeGem() == true)
      {
        gem.f_AddPlusState(GEM_PLUS_TYPE.ADD_5_SECOND);
      }

      Vector2i pos = new Vector2i(0, 0);
      pos = m_PositionController.f_ConvertLocationToPosition(new Vector2i(column, 0));
      // Places the gem one gem height above the top row, so it slides in from outside the board.
      pos.y = pos.y - m_GemSize.height;

      gem.f_SetPositionLeftTop(pos);

      f_InsertNewDroppingGem(new cDroppingGem(gem, column, m_Map), column);
      return true;
    }

    return false;
  }

  GEM_TYPE f_ControlGenerateNewGem(int column)
  {
    switch (this.m_NewGemGenerateControlType)
    {
      case NEW_GEM_GENERATE_CONTROL_TYPE.NORMAL:
        {
          return cDataManager.Instance.m_GameplayDataManager.f_GetRandomGemType( /*check begin gen height = 0*/ true);
        }
      case NEW_GEM_GENERATE_CONTROL_TYPE.BLACK_HOLE_AND_BRING_DOWN_ITEM:
        {
          int count = m_DroppingColumnArray[column].m_DroppingList.Count;

          // The bring-down roll is only allowed for the last pending gem of a column that already
          // holds at least m_MaxGemInColumn - 2 droppers. With a maximum of 9 gems, that means 7
          // droppers.
          if ((count >= (m_MaxGemInColumn - /*TRICK*/2)) && (m_RemainNumberDroppingGemArray[column] == 1))
          {
            GEM_TYPE type = cDataManager.Instance.m_GameplayDataManager.f_GetRandomGemType(true);
            if (cConverter.Instance.f_IsBringDownItemType(type))
            {
              m_TotalBringDownItemFromStart--;
            }

            // Once every bring-down item counted at the start has been generated, the mode
            // switches to NORMAL for good.
            if (m_TotalBringDownItemFromStart == 0)
            {
              this.m_NewGemGenerateControlType = NEW_GEM_GENERATE_CONTROL_TYPE.NORMAL;
            }
            return type;
          }
          else
          {
            return cDataManager.Instance.m_GameplayDataManager.f_GetRandomGemType(false);
          }
        }
      default:
        {
          return GEM_TYPE.YELLOW;
        }
    }
  }

  //Called by threading
  //Neu la gem tot roi xuong, auto detect tua cac gem no chen xuong danh cho noi bounce = true
  //bounce --> position : destroyed + evolve/RAZR
  public void f_CallBackFunc_StopDroppingGem(cDroppingGem droppingGem, bool hasDestroy)
  {
    int column = droppingGem.column;

    for (int index = 0; index < m_DroppingColumnArray[column].m_DroppingList.Count; index++)
    {
      if (m_DroppingColumnArray[column].m_DroppingList[index].id == droppingGem.id)
      {
        //Replace in matrix, find Row = rect.y, check location exist, or do not 
        bool check = f_ReplaceGemInMatrixByDroppingGem(m_DroppingColumnArray[column].m_DroppingList[index].gem);
        m_DroppingColumnArray[column].m_DroppingList.RemoveAt(index);

        // Decremented before the replace result is checked, so a failed landing still lets
        // f_DroppingDone reach true.
        m_TotalDroppingGem--;

        if (check == false)
        {
          Debug.LogError("Khong the replace Gem");
          // Debug.Break pauses the player when running in the editor.
          Debug.Break(); 
          return;
        }

        //Phu thuoc vao hasDestroy chi fall sau. task
        Vector2i location = m_PositionController.f_ConvertPositionToLocation(droppingGem.gem.center);

        if (location.x < 0 || location.y < 0)
        {
          cLog.Instance.f_Debug("droppingGem.gem.centerPosition = " + droppingGem.gem.center.f_ToString());
        }

        if (hasDestroy == true)
        {
          if (location.x < 0 || location.y < 0)
          {
            Debug.LogError("rect = " + droppingGem.gem.rect);
          }
          cDestroyController.Instance.f_DestroyGemAtLocation_Normal(location);
        }
        else if (cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[location.x, location.y].gemType) == true)
        {
          cDestroyController.Instance.f_BringDownItemDropDone(location);
        }
        else
        {
          bool hasBounce = false;
          // A landed gem bounces when it is on the bottom row, above a space cell, or above a cell
          // that is normal, bouncing, destroyed or NONE.
          if (location.y == (m_BoardSize.height - 1))
          {
            hasBounce = true;
          }
          else
          {
            if (m_Map.f_IsSpaceType(location.x, location.y + /*row below*/ 1))
            {
              hasBounce = true;
            }
            else if ((m_GemMatrix[location.x, location.y + /*row below*/ 1].gemVisibleState == GEM_VISIBLE_STATE.NORMAL)
                || (m_GemMatrix[location.x, location.y + 1].gemVisibleState == GEM_VISIBLE_STATE.BOUNCE)
                || (m_GemMatrix[location.x, location.y + /*row below*/ 1].gemVisibleState == GEM_VISIBLE_STATE.DESTROYED)
                || (m_GemMatrix[location.x, location.y + /*row below*/ 1].gemVisibleState == GEM_VISIBLE_STATE.NONE)
                )
            {
              hasBounce = true;
            }
          }      

          if (hasBounce == true)
          {
            // The bounce counter only grows when the state change succeeds. This keeps it paired
            // with the decrements in the two bounce-stop callbacks.
            if (m_GemMatrix[location.x, location.y].f_SetVisibleState(GEM_VISIBLE_STATE.BOUNCE, true))//Only set if Visibility = NORMAL
            {
              cSoundController.Instance.f_PlayMusic("tile_land", false);
              m_TotalBouncingGem++;
            }
          }
        }

        break;
      }
    }
  }

  //Called by GEM threading
  public void f_CallBackFunc_StopBouncingGem(cGem gem)
  {
    m_TotalBouncingGem--;

    Vector2i location = m_PositionController.f_ConvertPositionToLocation(gem.center);

    m_BejeweledController.f_AddDoneDroppingGem(location);
  }

  public void f_CallBackFunc_ForceStopBouncingGem()
  {
    m_TotalBouncingGem--;
  }

  //------------------
  bool f_ReplaceGemInMatrixByDroppingGem(cGem gem)
  {
    Vector2i center = gem.center;

    Vector2i location = m_PositionController.f_ConvertPositionToLocation(center);
    // A gem that came to rest above the board or on a space cell is not placed. Its column gets
    // one more pending gem, so the hole is refilled from the top.
    if (location.y < 0 || m_Map.f_IsSpaceType(location.x, location.y))
    {
      //Xay ra 1 khi cai gem roi xuong dat duoc vi tri dung, nhung ngay luc do no biet den,
      //Gem dung tai 1 vi tri khong hop le dropping sau khi no hoan thanh, khong tao gem
      //Lam cach nao de tai vi tri do co the drop them mot cai gem nu len
      int column = m_PositionController.f_ConvertXPositionToXLocation(center.x);
      m_RemainNumberDroppingGemArray[column]++;
      return false;
    }

    Vector2i newPosition = m_PositionController.f_ConvertLocationToPosition(location);

    // Whatever still occupies the target cell is force-destroyed before the dropped gem takes its
    // place.
    if (m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.EXIST))
    {
      m_GemMatrix[location.x, location.y].f_Destroy_Force_And_Generate_New();
    }

    m_GemMatrix[location.x, location.y] = gem;
    // Snaps the gem to the exact grid position of its cell.
    m_GemMatrix[location.x, location.y].f_SetPositionLeftTop(newPosition);

    return true;
  }
}
