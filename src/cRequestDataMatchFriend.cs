/*
 * Builds the friend-matching request string "FB_MATCH_FRIEND", then the Facebook ID, token and
 * UDID, all joined by colons. cServerConnector.f_MatchFriend sends it after "?request=" on the
 * "/login" path.
 */
using UnityEngine;
using System.Text;

public class cRequestDataMatchFriend : cRequestDataBase 
{
    public string m_FB_ID = string.Empty;
    public string m_FB_Token = string.Empty;
    public string m_UDID = string.Empty;

    public cRequestDataMatchFriend(int requestID) : base(REQUEST_TYPE.HTTP_MATCH_FRIEND, requestID)
    {

    }

    public override string f_GetRequestString()
    {
        StringBuilder b_Data = new StringBuilder();
        b_Data.Append("FB_MATCH_FRIEND");
        b_Data.Append(":");
		b_Data.Append(m_FB_ID);
        b_Data.Append(":");
        b_Data.Append(m_FB_Token);
        b_Data.Append(":");
        b_Data.Append(m_UDID);
        return b_Data.ToString();
    }
}
