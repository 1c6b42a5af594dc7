using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's own types that carry rules (RESPONSE_TYPE, MAP_ITEM_TYPE, DIALOG_TYPE, BATTLE_GOLD_TYPE,
// GEM_TYPE), each through the game code that reads them.
public class OwnTypesTests
{
    // Sends one request through cServerConnector and runs frames until its network callback answers.
    static RESPONSE_TYPE Send(cRequestDataBase request, out object body)
    {
        RESPONSE_TYPE? type = null;
        object reply = null;
        request.m_CallbackFunc_NetworkControl = (r, t, o) => { type = t; reply = o; };
        cServerConnector.Instance.f_AddRequest(request.m_RequestType, request);
        Assert.True(Engine.FramesUntil(() => type != null, 100), "no answer to " + request.m_RequestType);
        body = reply;
        return type.Value;
    }

    static cRequestDataLogin FacebookLogin(string id, string token)
    {
        return new cRequestDataLogin(false, 0) { m_CredentialType = CREDENTIAL_TYPE.FACEBOOK, m_ID = id, m_Token = token, m_UDID = "udid" };
    }

    [Fact]
    public void ServerReplyCodesReachTheCallerAsResponseTypesWithTheBody()
    {
        GameScene.BootToSplash();
        object body;

        // "200:<time>" gives SUCCESS and the body after the code and its separator
        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(new cRequestDataBase(REQUEST_TYPE.HTTP_GET_TIME, 1), out body));
        Assert.True(DateTime.TryParseExact((string)body, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _), (string)body);

        // a login's body is the session token the next requests carry
        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(FacebookLogin("100", "fb-token-100"), out body));
        Assert.Equal((string)body, cServerConnector.Instance.AccessToken);
        Assert.True(cNetworkController.Instance.f_Public_IsLogIn());
        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(new cRequestDataBase(REQUEST_TYPE.HTTP_CHECKING_BAN, 2), out body));
        Assert.Contains("\"N\"", (string)body);
    }

    [Fact]
    public void AnUnknownTokenIsTokenInvalidAndWithoutFacebookTheGameGoesOffline()
    {
        GameScene.BootToSplash();
        object body;

        // no token yet: answered NETWORK_NO_TOKEN at once
        Assert.Equal(RESPONSE_TYPE.NETWORK_NO_TOKEN, Send(new cRequestDataBase(REQUEST_TYPE.HTTP_GET_PROFILE, 1), out body));
        // a refused login ("400:...") is a failure, and its body still stands as the token
        Assert.NotEqual(RESPONSE_TYPE.SUCCESS, Send(FacebookLogin("", ""), out body));
        Assert.Equal(RESPONSE_TYPE.TOKEN_INVALID, Send(new cRequestDataBase(REQUEST_TYPE.HTTP_GET_PROFILE, 2), out body));

        // cNetworkController meets TOKEN_INVALID with a Facebook re-login; with no session that fails,
        // the game goes offline and the caller hears NETWORK_CONTINUE_OFFLINE_MODE
        RESPONSE_TYPE? answer = null;
        cNetworkController.Instance.f_GetMessage((r, t, o) => answer = t, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => answer != null, 100));
        Assert.Equal(RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, answer.Value);
        Assert.True(cNetworkController.Instance._IsOfflineMode);
    }

    [Fact]
    public void MapItemMasksDecideWhatACellBlocks()
    {
        cMapItemInfo stone = Cell(MAP_ITEM_TYPE.STONE);
        cMapItemInfo root = Cell(MAP_ITEM_TYPE.ROOT);
        cMapItemInfo glass = Cell(MAP_ITEM_TYPE.GLASS_1_LAYER);
        cMapItemInfo hole = Cell(MAP_ITEM_TYPE.SPACE);

        // f_Is answers "blocked" (cMap negates IS_CAN_MATCH, IS_CAN_DESTROY_GEM and IS_CAN_DROP_THROUGHT)
        Assert.True(stone.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(stone.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DESTROY_GEM));
        Assert.True(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        Assert.True(hole.f_Is(MAP_ITEM_CHECK_TYPE.IS_SPACE));
        Assert.False(hole.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        foreach (MAP_ITEM_CHECK_TYPE check in Enum.GetValues(typeof(MAP_ITEM_CHECK_TYPE)))
        {
            Assert.False(glass.f_Is(check), "glass blocks " + check);
        }
    }

    [Fact]
    public void SandUnderGlassBreaksByAMatchBesideItButARootOnlyByADirectHit()
    {
        cMapItemInfo cell = Cell(MAP_ITEM_TYPE.GLASS_1_LAYER, MAP_ITEM_TYPE.SAND);
        cell.f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SAND);   // a duplicate is refused: one hit clears it
        Assert.True(cell.f_Is(MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM));

        MAP_ITEM_DESTROYED_INFO hit = cell.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER);
        Assert.True(hit.m_IsDestroyed);
        Assert.Equal(MAP_ITEM_TYPE.SAND, hit.m_PieceType);
        Assert.False(cell.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(cell.f_HasType(MAP_ITEM_TYPE.GLASS_1_LAYER));
        Assert.Equal(MAP_ITEM_TYPE.GLASS_1_LAYER, cell.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_BOTTOM_LAYER).m_PieceType);
        Assert.True(cell.f_IsNone());

        cMapItemInfo root = Cell(MAP_ITEM_TYPE.ROOT);
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM));
        Assert.False(root.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER).m_IsDestroyed);
        Assert.True(root.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER).m_IsDestroyed);
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
    }

    static cMapItemInfo Cell(params MAP_ITEM_TYPE[] layers)
    {
        cMapItemInfo cell = new cMapItemInfo();
        foreach (MAP_ITEM_TYPE layer in layers) cell.f_AddNewMapItemWithoutSpriteX(layer);
        return cell;
    }

    [Fact]
    public void EachDialogTypeOpensItsOwnViewAndOnlyOneAtATime()
    {
        GameScene.BootToSplash();
        cDialogController dialogs = cDialogController.Instance;
        var views = new[] {
            (DIALOG_TYPE.BUY_MORE_COIN, "dialog_buy_coins"), (DIALOG_TYPE.RETRY_CONFIRM, "dialog_exit_level"),
            (DIALOG_TYPE.FAIL_IAP, "dialog_failed_iap"), (DIALOG_TYPE.LOCK_ACCOUNT, "dialog_lock_account") };
        foreach (var (type, view) in views)
        {
            Assert.True(dialogs.f_ShowDialog(type), type.ToString());
            Assert.False(dialogs.f_ShowDialog(DIALOG_TYPE.EXIT_GAME));
            Engine.Frames(2);
            Assert.NotNull(Engine.Find(view + "(Clone)"));
            Assert.Equal(type, dialogs.f_Public_GetCurrentDialogType());
            dialogs.f_CloseCurrentDialog();
            Engine.Frames(2);
            Assert.Null(Engine.Find(view + "(Clone)"));
            Assert.Equal(DIALOG_TYPE.NONE, dialogs.f_Public_GetCurrentDialogType());
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALevelBoardUsesTheFirstKColoursAndStartsWithoutAMatch()
    {
        GameScene.BootToSplash();
        cGameplayDataManager levels = cDataManager.Instance.m_GameplayDataManager;
        levels.f_SetPlayingLevel_ForNormalGameplay(0);
        Assert.Equal(5, levels.f_GetData_PlayingLevel().m_GemKind);   // level 1: K = 5

        GEM_TYPE[,] board = levels.f_GenerateGemData();
        GEM_TYPE[] firstFive = { GEM_TYPE.YELLOW, GEM_TYPE.GREEN, GEM_TYPE.ORANGE, GEM_TYPE.RED, GEM_TYPE.PURPLE };
        Assert.Equal(firstFive.OrderBy(g => g), board.Cast<GEM_TYPE>().Distinct().OrderBy(g => g));
        for (int x = 0; x < board.GetLength(0); x++)
        {
            for (int y = 0; y < board.GetLength(1); y++)
            {
                Assert.False(y > 1 && board[x, y] == board[x, y - 1] && board[x, y] == board[x, y - 2], "column match at " + x + "," + y);
                Assert.False(x > 1 && board[x, y] == board[x - 1, y] && board[x, y] == board[x - 2, y], "row match at " + x + "," + y);
            }
        }

        // the cells a tutorial board leaves unset keep GEM_TYPE's default, which must be a real colour
        List<GEM_TYPE> colours = cDataManager.Instance.f_GetBasicGemList();
        Assert.All(cTutorialController.Instance.f_GetGemTypeArray(0).Cast<GEM_TYPE>(), g => Assert.Contains(g, colours));
    }
}
