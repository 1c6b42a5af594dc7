/*
 * Builds the login request string: a credential prefix chosen from m_CredentialType, then the ID,
 * token, UDID and the connector's game name, joined by colons. cServerConnector.f_Login appends it
 * after "?request=" in the login URL.
 */
using UnityEngine;
using System.Text;

public class cRequestDataLogin : cRequestDataBase 
{
    public CREDENTIAL_TYPE m_CredentialType;
    public string m_ID = string.Empty;
    public string m_Token = string.Empty;
    public string m_UDID = string.Empty;

    /// <summary>
    /// isAnonymous only picks the REQUEST_TYPE, which cServerConnector.f_AddRequest uses to route
    /// this object to f_Login.
    /// </summary>
    public cRequestDataLogin(bool isAnonymous, int requestID) : base((isAnonymous == true) ? REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT : REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN, requestID)
    {

    }

    public override string f_GetRequestString()
    {
        StringBuilder b_Data = new StringBuilder();
        // The prefix follows m_CredentialType, not the constructor flag, so both must agree; any
        // other credential type leaves the prefix empty and the string starts with a colon.
        if (m_CredentialType == CREDENTIAL_TYPE.FACEBOOK)
            b_Data.Append("LOGIN_FB_USER");
        else if (m_CredentialType == CREDENTIAL_TYPE.ANONYMOUS)
            b_Data.Append("LOGIN_ANO_USER");
        b_Data.Append(":");
        b_Data.Append(m_ID);
        b_Data.Append(":");
        b_Data.Append(m_Token);
        b_Data.Append(":");
        b_Data.Append(m_UDID);
        b_Data.Append(":");
        b_Data.Append(cServerConnector.Instance._gameName);
        return b_Data.ToString();
    }
}
