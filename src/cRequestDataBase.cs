/*
 * Holds the settings for one network request: its type and id, two callbacks, arguments and series
 * state, a WebRequest, custom data, and the HTTP path, method and key/value data.
 */
using System.Net;
using System.Collections.Generic;
public class cRequestDataBase
{
    //Control
    public REQUEST_TYPE m_RequestType;
    public CallBackFunc_Action m_CallbackFunc_NetworkControl;
    public CallBackFunc_Action m_CallbackFunc_ProcessFunction;
    public int m_RequestID = -1;
    public ARGUMENTS m_Args;
    public NETWORK_SERIES_STATE m_NetworkSeriesState;
    //Network
    public WebRequest m_WebRequest;
    //Custom Data
    public object m_CustomData;
    //HTTP Data
    public Dictionary<string, string> m_HTTP_Data;
    public string m_HTTP_Path;
    public string m_HTTP_Method;


    //Function
    public cRequestDataBase(REQUEST_TYPE type, int requestID)
    {
        m_RequestType = type;
        m_RequestID = requestID;
        m_CallbackFunc_NetworkControl = null;
        m_CallbackFunc_ProcessFunction = null;
        // The method defaults to lower-case "get", while m_HTTP_Path is not set here and stays
        // null until assigned.
        m_HTTP_Method = "get";
        m_CustomData = null;
        m_HTTP_Data = new Dictionary<string, string>();
        m_Args = new ARGUMENTS();
        m_Args.f_Initiation();
    }

    /// <summary>
    /// Virtual so a derived request type can build its own string; the base only returns a fixed
    /// placeholder.
    /// </summary>
    public virtual string f_GetRequestString()
    {
        return "Not Implemented";
    }

}
