/*
 * Turns message lists from the server into MESSAGE_INFO objects and acts on stale battle requests.
 * f_ParsingMessageFromServer rebuilds the inbox list, sorting each message by the colon-separated
 * prefix of its body and reading battle level, scores and gold type from the fields that follow.
 * f_ParsingMessageFromUserFromServer instead keeps only battle requests older than one day in a
 * second list. f_ProcessRequestBattleMessages later deletes those on the server, answers each with
 * a refusal and clears the list. Sender avatars come from the avatar cache when present; otherwise
 * a download starts, and f_CallBackFunc_Avatar attaches the sprite to the matching inbox entry by
 * message ID.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public enum MESSAGE_TYPE
{
    UNKNOWN = 0,
    REQUEST_ENERGY,
    RESPONSE_ENERGY,
    BATTLE_REQUEST,
    BATTLE_REFUSE,
    BATTLE_ME_LOSE,
    BATTLE_ME_WIN,
}

public class MESSAGE_INFO
{
    public MESSAGE_TYPE m_MessageType;
    public string m_MessageID, m_FromUserID, m_FromUserName, m_ToUserName;
    public Sprite m_FromUserAvatar;
    public DateTime m_CreateTime;

    /// <summary>
    /// Level and scores are set only for battle message kinds and stay 0 for energy messages.
    /// </summary>
    public int m_Battle_Level;
    public int m_Battle_MyScore;
    public int m_Battle_EnemyScore;
    /// <summary>
    /// The gold type kept when the body carries none, as for energy messages or
    /// friend_battle_enemy_lose.
    /// </summary>
    public BATTLE_GOLD_TYPE m_Battle_GoldType = BATTLE_GOLD_TYPE.FRIEND_AND_MM1;

    public MESSAGE_INFO()
    {
    }

    /// <summary>
    /// Resets only the type to UNKNOWN; a message whose body prefix matches no case keeps this
    /// value but is still added to the inbox.
    /// </summary>
    public void f_Initiation()
    {
        m_MessageType = MESSAGE_TYPE.UNKNOWN;
    }
}

public class cMessageDataManager
{
    /// <summary>
    /// The inbox, rebuilt by each f_ParsingMessageFromServer call; the avatar callback and the
    /// delete methods search only this list.
    /// </summary>
    List<MESSAGE_INFO> m_MessageInfoList = new List<MESSAGE_INFO>();
    /// <summary>
    /// Battle requests older than one day, waiting for f_ProcessRequestBattleMessages.
    /// </summary>
    List<MESSAGE_INFO> m_RequestMessageList = new List<MESSAGE_INFO>();

    public cMessageDataManager()
    {
    }

    public void f_ParsingMessageFromServer(string text)
    {
        // Null or empty text returns before the Clear below, so the current inbox stays as it was.
        if (text == null || text.Length == 0)
        {
            return;
        }

        JSONNode node = JSON.Parse(text);
        int count = node.Count;
        m_MessageInfoList.Clear();

        char[] separators = new char[] { ':' };
        for (int i = 0; i < count; i++)
        {
            // The body is a colon-separated list whose first token selects the message kind; e.g.
            // "friend_battle_request:12:3400:1" gives level 12, enemy score 3400 and gold type 1.
            string str = (string)node[i]["m_Body"]["body"];

            MESSAGE_INFO data;
            data = new MESSAGE_INFO();
            data.f_Initiation();
            data.m_FromUserID = (string)node[i]["m_FromUserID"];
            data.m_FromUserName = (string)node[i]["m_FromUserName"];
            data.m_MessageID = (string)node[i]["m_ID"];
            // A missing recipient name falls back to "Someone".
            if (node[i]["m_ToUserName"] == null)
            {
                data.m_ToUserName = "Someone";
            }
            else
            {
                data.m_ToUserName = (string)node[i]["m_ToUserName"];
            }

            string[] tokens = str.Split(separators);
            switch (tokens[0])
            {
                case "ask_friend":
                    data.m_MessageType = MESSAGE_TYPE.REQUEST_ENERGY;
                    break;
                case "ask_friend_response":
                    data.m_MessageType = MESSAGE_TYPE.RESPONSE_ENERGY;
                    break;
                case "friend_battle_request":
                    {
                        data.m_MessageType = MESSAGE_TYPE.BATTLE_REQUEST;
                        // A missing field throws IndexOutOfRangeException and a non-numeric one
                        // throws FormatException, which ends the parse with only the earlier
                        // messages in the inbox.
                        data.m_Battle_Level = int.Parse(tokens[1]);
                        data.m_Battle_EnemyScore = int.Parse(tokens[2]);

                        //bo sung goldtype cho message
                        data.m_Battle_GoldType = (BATTLE_GOLD_TYPE)int.Parse(tokens[3]);

                        // Null means the avatar was not cached; a download has started and the
                        // sprite arrives later through f_CallBackFunc_Avatar.
                        Sprite userAvatar = this.f_GetAvatar(data.m_FromUserID, data.m_MessageID);
                        if (userAvatar != null)
                        {
                            data.m_FromUserAvatar = userAvatar;
                        }
                    }
                    break;
                case "friend_battle_refuse":
                    {
                        data.m_MessageType = MESSAGE_TYPE.BATTLE_REFUSE;
                        //bo sung goldtype cho message
                        data.m_Battle_GoldType = (BATTLE_GOLD_TYPE)int.Parse(tokens[1]);
                        // An optional third token replaces the sender name shown for the refusal.
                        if (tokens.Length == 3)
                        {
                            data.m_FromUserName = tokens[2];
                        }
                    }
                    break;
                case "friend_battle_enemy_lose":
                    {
                        // Enemy-lose bodies carry level, enemy score and my score but no gold
                        // type, so the default gold type stays.
                        data.m_MessageType = MESSAGE_TYPE.BATTLE_ME_LOSE;
                        data.m_Battle_Level = int.Parse(tokens[1]);
                        data.m_Battle_EnemyScore = int.Parse(tokens[2]);
                        data.m_Battle_MyScore = int.Parse(tokens[3]);

                        Sprite userAvatar = this.f_GetAvatar(data.m_FromUserID, data.m_MessageID);
                        if (userAvatar != null)
                        {
                            data.m_FromUserAvatar = userAvatar;
                        }
                    }
                    break;
                case "friend_battle_enemy_win":
                    {
                        // Win bodies carry the same three numbers as the lose case, plus the gold
                        // type as a fifth token.
                        data.m_MessageType = MESSAGE_TYPE.BATTLE_ME_WIN;
                        data.m_Battle_Level = int.Parse(tokens[1]);
                        data.m_Battle_EnemyScore = int.Parse(tokens[2]);
                        data.m_Battle_MyScore = int.Parse(tokens[3]);
                        //bo sung goldtype cho message
                        data.m_Battle_GoldType = (BATTLE_GOLD_TYPE)int.Parse(tokens[4]);

                        Sprite userAvatar = this.f_GetAvatar(data.m_FromUserID, data.m_MessageID);
                        if (userAvatar != null)
                        {
                            data.m_FromUserAvatar = userAvatar;
                        }
                    }
                    break;
            }
            m_MessageInfoList.Add(data);
        }
    }

    public void f_ParsingMessageFromUserFromServer(string text)
    {
        if (text == null || text.Length == 0)
        {
            return;
        }

        JSONNode node = JSON.Parse(text);
        int count = node.Count;
        // Only non-empty text reaches this Clear, so after an empty response the earlier pending
        // requests stay queued.
        m_RequestMessageList.Clear();

        char[] separators = new char[] { ':' };
        for (int i = 0; i < count; i++)
        {
            string str = (string)node[i]["m_Body"]["body"];

            MESSAGE_INFO data;
            data = new MESSAGE_INFO();
            data.f_Initiation();
            data.m_FromUserID = (string)node[i]["m_FromUserID"];
            data.m_FromUserName = (string)node[i]["m_FromUserName"];
            data.m_MessageID = (string)node[i]["m_ID"];
            if (node[i]["m_ToUserName"] == null)
            {
                data.m_ToUserName = "Someone";
            }
            else
            {
                data.m_ToUserName = (string)node[i]["m_ToUserName"];
            }

            //The time that user send the message
            string strCreateTime = (string)node[i]["m_CreateTime"];
            // The fixed offsets expect a layout such as yyyy-MM-dd HH:mm:ss: year at 0-3, month at
            // 5-6, day at 8-9, hour at 11-12, minute at 14-15 and second at 17-18; the separator
            // characters are not checked.
            if (strCreateTime != null && strCreateTime.Length > 0)
            {
                int createTime_Year = int.Parse(strCreateTime.Substring(0, 4));
                int createTime_Month = int.Parse(strCreateTime.Substring(5, 2));
                int createTime_Day = int.Parse(strCreateTime.Substring(8, 2));
                int createTime_Hour = int.Parse(strCreateTime.Substring(11, 2));
                int createTime_Minute = int.Parse(strCreateTime.Substring(14, 2));
                int createTime_Second = int.Parse(strCreateTime.Substring(17, 2));
                DateTime createTime = new DateTime(createTime_Year, createTime_Month, createTime_Day, createTime_Hour, createTime_Minute, createTime_Second);
                data.m_CreateTime = createTime;
            }

            string[] tokens = str.Split(separators);
            // Only battle requests are handled here; other message kinds are parsed and then
            // dropped.
            switch (tokens[0])
            {
                case "friend_battle_request":
                    {
                        data.m_MessageType = MESSAGE_TYPE.BATTLE_REQUEST;
                        data.m_Battle_Level = int.Parse(tokens[1]);
                        data.m_Battle_EnemyScore = int.Parse(tokens[2]);

                        //bo sung goldtype cho message
                        data.m_Battle_GoldType = (BATTLE_GOLD_TYPE)int.Parse(tokens[3]);

                        Sprite userAvatar = this.f_GetAvatar(data.m_FromUserID, data.m_MessageID);
                        if (userAvatar != null)
                        {
                            data.m_FromUserAvatar = userAvatar;
                        }

                        // With no create time, m_CreateTime stays at DateTime's default minimum,
                        // so the difference is far over a day and the request is kept.
                        TimeSpan temp = cDataManager.Instance.f_GetCurrentServerDateTime() - data.m_CreateTime;
                        // Must be strictly more than 24 hours; a request exactly one day old is
                        // not queued.
                        if (temp.TotalDays > 1)
                        {
                            m_RequestMessageList.Add(data);
                        }
                    }
                    break;
            }
        }
    }
    //Tra ve danh sach tat ca message
    public List<MESSAGE_INFO> f_GetAllMessage()
    {
        // Returns the live list, so changes made by a caller alter the inbox itself.
        return m_MessageInfoList;
    }

    //Tra ve thong tin message trong list
    public MESSAGE_INFO f_GetMessageInList(int id)
    {
        // id is a list position, not m_MessageID; an index out of range throws
        // ArgumentOutOfRangeException.
        return m_MessageInfoList[id];
    }

    //Xoa thong tin mesage trong list
    public void f_DeleteMessageInList(int id)
    {
        m_MessageInfoList.RemoveAt(id);
    }

    public void f_DeleteMessage(string messageID)
    {
        // Removes only the first entry with that ID.
        for(int i = 0; i < m_MessageInfoList.Count; i++)
        {
            if(m_MessageInfoList[i].m_MessageID == messageID)
            {
                m_MessageInfoList.RemoveAt(i);
                break;
            }
        }
    }

    public bool f_HasMessages()
    {
        if (m_MessageInfoList.Count > 0)
        {
            return true;
        }
        return false;
    }

    public void f_ProcessRequestBattleMessages()
    {
        // The guard also stops the comma trimming below from cutting the opening bracket when
        // there are no IDs.
        if (m_RequestMessageList.Count <= 0)
        {
            return;
        }

        //Delete tat ca message 
        //tao ra chuoi kieu json de process
        string messageIDsString = "[";
        // Builds a JSON array of quoted IDs: IDs a and b give "[\"a\",\"b\"," and the trailing
        // comma is cut before the closing bracket is added, giving ["a","b"].
        for(int i = 0; i < m_RequestMessageList.Count; i++)
        {
            messageIDsString = messageIDsString + "\""+ m_RequestMessageList[i].m_MessageID + "\",";
        }
        messageIDsString = messageIDsString.Substring(0, messageIDsString.Length - 1);
        messageIDsString = messageIDsString + "]";

        // Sends one batched delete for all IDs and then one refusal per request; both report only
        // failures through f_CallbackAction_DeleteMessage, and the list is cleared at once without
        // waiting for them.
        cNetworkController.Instance.f_DeleteMultiMessage(messageIDsString, f_CallbackAction_DeleteMessage);

        //Delete tat ca request battle
        for (int i = 0; i < m_RequestMessageList.Count; i++)
        {
            cNetworkController.Instance.f_SendFriendBattle_Refuse2(m_RequestMessageList[i].m_FromUserID, (int)m_RequestMessageList[i].m_Battle_GoldType, m_RequestMessageList[i].m_ToUserName, f_CallbackAction_DeleteMessage);
        }

        //delete danh sach
        m_RequestMessageList.Clear();
    }

    private Sprite f_GetAvatar(string fromUserID, string messageID)
    {
        // The avatar key sits between the first two colons of the sender ID, e.g. "x:123:y" yields
        // "123"; an ID with fewer than two colons gives Substring a negative length and it throws.
        int firstColon = fromUserID.IndexOf(":");
        int secondColon = fromUserID.IndexOf(":", firstColon + 1);

        string facebookID = fromUserID.Substring(firstColon + 1, secondColon - firstColon - 1);

        if (cDataManager.Instance.m_AvatarManager.f_Public_HasAvatar(facebookID))
        {
            return cDataManager.Instance.m_AvatarManager.f_Public_GetAvatar(facebookID);
        }
        // Starts the download and returns null at once; the caller leaves the avatar empty until
        // the callback runs.
        cNetworkController.Instance.f_GetAvatar(facebookID,messageID, f_CallBackFunc_Avatar);

        return null;
    }

    private void f_CallBackFunc_Avatar(string facebookID, string messageID, Texture2D texture)
    {//UpdateAvatarUI
        // Every inbox entry with this message ID receives the new sprite; entries held only in the
        // request list are not searched.
        Sprite avatar = cDataManager.Instance.m_AvatarManager.f_Public_CreateAvatar(facebookID, texture);

        for (int i = 0; i < m_MessageInfoList.Count; i++)
        {
            if (m_MessageInfoList[i].m_MessageID == messageID)
            {
                MESSAGE_INFO data = m_MessageInfoList[i];
                data.m_FromUserAvatar = avatar;
                m_MessageInfoList[i] = data;
            }
        }
    }

    private void f_CallbackAction_DeleteMessage(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // Failures are only logged, with the result cast to string; nothing is retried.
        if (responseType != RESPONSE_TYPE.SUCCESS)
        {
            Debug.LogError("Can't Delete Message!" + (string)result);
        }
    }
}
