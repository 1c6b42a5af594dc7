/*
 * Runs an administrator screen, drawn with Unity's immediate-mode GUI, for editing a game server's
 * map settings, gift codes and user bans. OnGUI draws one of four pages chosen by m_MenuState.
 * Each page button builds a cRequestSettingBase holding a request type, form fields and the
 * password typed on the main menu. f_AddRequest picks the server path and HTTP method,
 * f_HTTP_Settings sends the request, and a coroutine passes the reply to f_CallbackAction, which
 * logs it on screen and writes most replies to one of three file paths. Those paths are kept
 * encrypted in PlayerPrefs: they are loaded in Start and saved on quit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using SimpleJSON;

public class cServerSettings : MonoBehaviour
{
#region Enum
    /// <summary>
    /// Selects the page OnGUI draws each frame; the main menu buttons move to a page and every
    /// page's Back button returns to MAIN_MENU.
    /// </summary>
    private enum MENU_STATE
    {
        MAIN_MENU = 0,
        ELEMENT_SETTING,
        GIFTCODE_SETTING,
        USER_BAN_SETTING
    }

    /// <summary>
    /// Travels with each request and selects both the path and method in f_AddRequest and the reply
    /// handling in f_CallbackAction; NONE has no case in f_AddRequest, so a request of that type is
    /// never sent.
    /// </summary>
    private enum SETTING_REQUEST_TYPE
    {
        NONE = 0,
        GET_NORMAL_MAP_SETTING,
        SET_NORMAL_MAP_SETTING,
        GET_ELEMENT_MAP_SETTING,
        SET_ELEMENT_MAP_SETTING,
        
        GET_EVENTS_GIFTCODE,
        GET_GIFTCODE,
        GENERATE_GIFTCODE,
        VALIDATE_GIFTCODE,
        
        BAN_USER,
        UNBAN_USER
    }
#endregion

#region Delegate

    /// <summary>
    /// The result is the server text on success, the WWW error text on failure, or a dictionary
    /// when the request carried custom data.
    /// </summary>
    private delegate void CallBackFunc_Setting(cServerSettings.SETTING_REQUEST_TYPE requestType, RESPONSE_TYPE responseType, System.Object result);

#endregion

#region Base Class
    /// <summary>
    /// One outgoing request; the constructor defaults the method to "get", which f_AddRequest keeps
    /// only for the two normal map types.
    /// </summary>
    private class cRequestSettingBase
    {
        public cServerSettings.SETTING_REQUEST_TYPE m_RequestType;
        public cServerSettings.CallBackFunc_Setting m_CallbackFunc;
        /// <summary>
        /// When non-null, f_WaitForRequest wraps the reply and this value in a dictionary under
        /// "response" and "custom_data" instead of passing the bare reply text.
        /// </summary>
        public System.Object m_CustomData;

        public Dictionary<string, string> m_HTTP_Data;
        public string m_HTTP_Path;
        /// <summary>
        /// f_HTTP_Settings only tests whether this starts with "get"; any other value, such as
        /// "post", sends the fields as a form body.
        /// </summary>
        public string m_HTTP_Method;

        public cRequestSettingBase(cServerSettings.SETTING_REQUEST_TYPE type)
        {
            m_RequestType = type;
            m_CallbackFunc = null;
            m_HTTP_Method = "get";
            m_CustomData = null;
            m_HTTP_Data = new Dictionary<string, string>();
        }

        public virtual string f_GetRequestString()
        { // Not Implement
            return "Not Implemented";
        }
    }

    /// <summary>
    /// A struct, so its mutating methods change m_Log only because they are called directly on the
    /// field; calling them on a local copy would leave the drawn log unchanged.
    /// </summary>
    private struct LOG_STRUCT
    {
        public Rect m_Rect;
        public string m_LogString;

        public LOG_STRUCT(Rect rect, string log)
        {
            m_Rect = rect;
            m_LogString = log;
        }

        public void f_ClearLog()
        {
            m_LogString = string.Empty;
        }

        public void f_AddLog(string iText)
        {
            // Each entry is prefixed with a newline, so an empty log "" gains "\nText" and the
            // first visible line of the area is blank.
            m_LogString = m_LogString + "\n" + iText;
        }

        public void f_Draw()
        {
            GUI.TextArea(m_Rect, m_LogString);
        }

    }

    /// <summary>
    /// Assigned in the inspector: the normal map text is split into lines in Start, while the
    /// element map text is read whole at commit time.
    /// </summary>
    public TextAsset m_NormalMapSettingText;
    public TextAsset m_ElementMapSettingText;

    /// <summary>
    /// One entry per line of the normal map text; the index of each entry becomes the "levelid"
    /// field sent on commit.
    /// </summary>
    private List<string> m_OriginalNormalMapSetting = new List<string>();

#endregion
#region MonoBehavior
	/// <summary>
	/// Default paths are set before f_Private_LoadDataFromLocal runs, so saved paths replace them;
	/// reversing that order would discard the saved values.
	/// </summary>
	void Start ()
    {
        //read from text file
        string tText = m_NormalMapSettingText.text;
        // Splitting only on '\n' keeps any '\r' at line ends, and a trailing newline yields a
        // final empty entry: "a\nb\n" gives "a", "b" and "".
        char[] delimiterChars = {'\n'};
        string [] tData = tText.Split(delimiterChars);

        for (int i = 0; i < tData.Length; i++)
        {
            m_OriginalNormalMapSetting.Add(tData[i]);
        }

        // The Boss Setting page keeps this log area; the gift code and ban pages replace it with
        // their own position when entered from the main menu.
        m_Log = new LOG_STRUCT(new Rect(0, 300, Screen.width, Screen.height-300), string.Empty);
        m_DefaultElementPath = Application.dataPath+"/Data/ServerSettings/element_map_settings.txt";
        m_DefaultGiftCodePath = Application.dataPath+"/Data/ServerSettings/giftcode.txt";
        m_DefaultUserBanPath = Application.dataPath+"/Data/ServerSettings/userban.txt";
        // A 1x1 white pixel that GUI.DrawTexture stretches into the one-pixel horizontal
        // separators; Apply uploads the pixel so it shows.
        m_LineTexture = new Texture2D(1,1);
        m_LineTexture.SetPixel(0, 0, Color.white);
        m_LineTexture.Apply();

        f_Private_LoadDataFromLocal();
	}
	
    /// <summary>
    /// The GUI is rebuilt on every OnGUI event, and a GUI.Button returns true only for the event of
    /// its click, so each button's action runs once per click.
    /// </summary>
    void OnGUI()
    {
        switch(m_MenuState)
        {
            case MENU_STATE.MAIN_MENU:
                f_Private_GUI_MainMenu();
                break;
            case MENU_STATE.ELEMENT_SETTING:
                f_Private_GUI_ElementSetting();
                break;
            case MENU_STATE.GIFTCODE_SETTING:
                f_Private_GUI_GiftCodeSetting();
                break;
            case MENU_STATE.USER_BAN_SETTING:
                f_Private_GUI_UserBanManagement();
                break;
        }
    }

    /// <summary>
    /// Persists the three file paths, possibly edited on the pages, for the next run.
    /// </summary>
    void OnApplicationQuit()
    {
        f_Private_SaveDataToLocal();
    }
    #endregion

#region GUI

    private MENU_STATE m_MenuState = MENU_STATE.MAIN_MENU;
    private string m_DefaultElementPath;
    private string m_DefaultGiftCodePath;
    private string m_DefaultUserBanPath;
    private string m_FacebookID;

    private void f_Private_GUI_MainMenu()
    {
        GUI.Label(new Rect(10, 10, 150, 30), "Main Menu"); 
        GUI.Label(new Rect(40, 50, 150, 30), "Administrator Password :"); 
        // The password is not checked here; every request builder reads m_Password at the moment
        // its button is clicked.
        m_Password = GUI.PasswordField(new Rect(200, 50, 200, 30), m_Password, '*');

        if (GUI.Button(new Rect(40, 100, 250, 30), "Boss Setting"))
        {
            m_MenuState = MENU_STATE.ELEMENT_SETTING;
        }

        // Entering the gift code page resets the form: the start date is today and the expiry is
        // tomorrow, both built as day-month-year without zero padding, so day 5 of month 3 begins
        // "5-3-"; AddDays rolls the month and year over.
        if (GUI.Button(new Rect(40, 150, 250, 30), "Gift Code Management"))
        {
            m_MenuState = MENU_STATE.GIFTCODE_SETTING;
            m_EventName = "Event Name";
            m_EventNameGetGiftCode = "Event Name Get Gift Code";
            m_Gold = "0";
            m_Runes = "0";
            m_Total = "0";
            System.DateTime tDate = DateTime.Now;
            m_From = tDate.Day+"-"+tDate.Month+"-"+tDate.Year;
            tDate = tDate.AddDays(1);
            m_ExpireDate = tDate.Day+"-"+tDate.Month+"-"+tDate.Year;
            // The log moves to y 690 so it sits below the gift code form.
            m_Log = new LOG_STRUCT(new Rect(0, 690, Screen.width, Screen.height-290), string.Empty);
        }

        if (GUI.Button(new Rect(40, 200, 250, 30), "Ban Users Management"))
        {
            // The ID field is cleared each time this page is entered.
            m_FacebookID = string.Empty;
            m_MenuState = MENU_STATE.USER_BAN_SETTING;
            m_Log = new LOG_STRUCT(new Rect(0, 390, Screen.width, Screen.height-290), string.Empty);
        }
    }

    private void f_Private_GUI_ElementSetting()
    {
        GUI.Label(new Rect(10, 10, 150, 30), "Element Map Setting"); 

        if (GUI.Button(new Rect(40, 50, 250, 30), "Back To Main Menu"))
        {
            m_MenuState = MENU_STATE.MAIN_MENU;
        }

        GUI.Label(new Rect(40, 100, 150, 30), "File Path :"); 
        m_DefaultElementPath = GUI.TextField(new Rect(130, 100, 600, 30), m_DefaultElementPath);


        // Check out writes the server's element settings to the path above; Commit sends the
        // inspector-assigned element text asset instead.
        if (GUI.Button(new Rect(40, 150, 250, 30), "Check out"))
        {
            m_Log.f_AddLog("Gettomg Boss Settings from server ...");
            f_CheckoutElementMapSetting();
        }

        if (GUI.Button(new Rect(40, 200, 250, 30), "Commit"))
        {
            m_Log.f_AddLog("Commiting Data To Server...");
            f_CommitElementMapSetting();
        }

        if (GUI.Button(new Rect(40, 250, 250, 30), "Clear Logs"))
        {
            m_Log.f_ClearLog();
        }
        m_Log.f_Draw();
    }

    private void f_Private_GUI_GiftCodeSetting()
    {
        GUI.Label(new Rect(10, 10, 150, 30), "Gift Code Setting"); 

        if (GUI.Button(new Rect(40, 50, 250, 30), "Back To Main Menu"))
        {
            m_MenuState = MENU_STATE.MAIN_MENU;
        }

        GUI.Label(new Rect(40, 100, 150, 30), "File Path :"); 
        m_DefaultGiftCodePath = GUI.TextField(new Rect(130, 100, 600, 30), m_DefaultGiftCodePath);

        GUI.DrawTexture(new Rect(0,140,Screen.width,1), m_LineTexture);

        if (GUI.Button(new Rect(40, 150, 250, 30), "Get All Events"))
        {
            m_Log.f_AddLog("Getting all Events from server ...");
            f_GetEventGiftCode();
        }

        GUI.DrawTexture(new Rect(0,190,Screen.width,1), m_LineTexture);
        GUI.Label(new Rect(40, 200, 150, 30), "Event Name:"); 
        m_EventNameGetGiftCode = GUI.TextField(new Rect(130, 200, 500, 30), m_EventNameGetGiftCode);

        if (GUI.Button(new Rect(40, 250, 250, 30), "Get GiftCode From Event"))
        {
            m_Log.f_AddLog("Getting all Gifcode of Event "+ m_EventNameGetGiftCode +" from server ...");
            f_GetGiftCodeFromEvent(m_EventNameGetGiftCode);
        }

        GUI.DrawTexture(new Rect(0,290,Screen.width,1), m_LineTexture);

        GUI.Label(new Rect(40, 300, 150, 30), "Generate Gift Code :"); 

        GUI.Label(new Rect(40, 350, 150, 30), "Event Name:"); 
        m_EventName = GUI.TextField(new Rect(130, 350, 500, 30), m_EventName);

        GUI.Label(new Rect(40, 400, 150, 30), "Gold :"); 
        m_Gold = GUI.TextField(new Rect(130, 400, 100, 30), m_Gold);

        GUI.Label(new Rect(40, 450, 150, 30), "Runes :"); 
        m_Runes = GUI.TextField(new Rect(130, 450, 100, 30), m_Runes);

        GUI.Label(new Rect(40, 500, 150, 30), "Total:"); 
        m_Total = GUI.TextField(new Rect(130, 500, 100, 30), m_Total);

        GUI.Label(new Rect(40, 550, 150, 30), "From Date:"); 
        m_From = GUI.TextField(new Rect(130, 550, 100, 30), m_From);
        GUI.Label(new Rect(300, 550, 150, 30), "Expire Date:"); 
        m_ExpireDate = GUI.TextField(new Rect(380, 550, 100, 30), m_ExpireDate);

       
        if (GUI.Button(new Rect(40, 600, 250, 30), "Generate"))
        {
            m_Log.f_AddLog("Generating giftcode ...");
            // int.Parse throws if Total, Gold or Runes is not a whole number, and then no request
            // is sent for that click; note the argument order total, gold, rune.
            f_GenerateGiftCode(m_EventName, m_From, m_ExpireDate, int.Parse(m_Total), int.Parse(m_Gold), int.Parse(m_Runes));
        }

        if (GUI.Button(new Rect(40, 650, 250, 30), "Clear Logs"))
        {
            m_Log.f_ClearLog();
        }
        m_Log.f_Draw();
    }

    private void f_Private_GUI_UserBanManagement()
    {
        GUI.Label(new Rect(10, 10, 150, 30), "User Ban Management"); 

        if (GUI.Button(new Rect(40, 50, 250, 30), "Back To Main Menu"))
        {
            m_MenuState = MENU_STATE.MAIN_MENU;
        }

        GUI.Label(new Rect(40, 100, 150, 30), "File Path :"); 
        m_DefaultUserBanPath = GUI.TextField(new Rect(130, 100, 600, 30), m_DefaultUserBanPath);

        GUI.DrawTexture(new Rect(0,190,Screen.width,1), m_LineTexture);
        GUI.Label(new Rect(40, 200, 150, 30), "FacebookID:"); 
        m_FacebookID = GUI.TextField(new Rect(130, 200, 150, 30), m_FacebookID);

        if (GUI.Button(new Rect(40, 250, 250, 30), "Ban User"))
        {
            m_Log.f_AddLog("Ban User with FacebookID "+ m_FacebookID +" ...");
            f_BanUser(m_FacebookID);
        }

        if (GUI.Button(new Rect(40, 300, 250, 30), "Unban User"))
        {
            m_Log.f_AddLog("UnBan User with FacebookID "+ m_FacebookID +" ...");
            f_UnbanUser(m_FacebookID);
        }

        if (GUI.Button(new Rect(40, 350, 250, 30), "Clear Logs"))
        {
            m_Log.f_ClearLog();
        }
        m_Log.f_Draw();

    }

    //--------------------------------
    // Setting
    private void f_CheckoutNormalMapSetting()
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.GET_NORMAL_MAP_SETTING);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    /// <summary>
    /// Sends one request per stored line; line i is Base64 of its UTF-8 bytes with levelid i, so
    /// "ab" is sent as "YWI=" with levelid "0".
    /// </summary>
    private void f_CommitNormalMapSetting()
    {
        for(int i = 0; i < m_OriginalNormalMapSetting.Count; i++)
        {
            string tValue = m_OriginalNormalMapSetting[i];

            byte[] tEncodedData = Encoding.UTF8.GetBytes(tValue);
            string tEncodedValue = Convert.ToBase64String(tEncodedData);

            cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.SET_NORMAL_MAP_SETTING);
            tContent.m_HTTP_Data = new Dictionary<string, string>();
            tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
            tContent.m_HTTP_Data["value"] = tEncodedValue;
            tContent.m_HTTP_Data["levelid"] = i.ToString();
            tContent.m_HTTP_Data["pass"] = m_Password;

            f_AddRequest(tContent.m_RequestType, tContent);
        }
    }

    /// <summary>
    /// Sent as a POST by f_AddRequest; the reply is reshaped and saved by
    /// f_ParsingCheckout_ElementMapSetting.
    /// </summary>
    private void f_CheckoutElementMapSetting()
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.GET_ELEMENT_MAP_SETTING);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    private void f_CommitElementMapSetting()
    {
        // The whole element text asset is sent as one Base64 value; the scene binds it to the file
        // saved by checkout, so local edits to that file are what gets committed.
        byte[] tEncodedData = Encoding.UTF8.GetBytes(m_ElementMapSettingText.text);
        string tEncodedValue = Convert.ToBase64String(tEncodedData);

        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.SET_ELEMENT_MAP_SETTING);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["value"] = tEncodedValue;
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    //--------------------------
    // Gift Code
    private string m_EventName = "Event Name";
    /// <summary>
    /// These field initializers give both dates as today; the gift code menu button later sets the
    /// expiry to tomorrow.
    /// </summary>
    private string m_EventNameGetGiftCode = "Event Name";
    private string m_Gold = "0";
    private string m_Runes = "0";
    private string m_Total = "0";
    private string m_From = DateTime.Now.Day+"-"+DateTime.Now.Month+"-"+DateTime.Now.Year;
    private string m_ExpireDate = DateTime.Now.Day+"-"+DateTime.Now.Month+"-"+DateTime.Now.Year;

    private void f_GetEventGiftCode()
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.GET_EVENTS_GIFTCODE);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    /// <summary>
    /// Sends a fixed game name together with the event name entered on the page.
    /// </summary>
    private void f_GetGiftCodeFromEvent(string eventName)
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.GET_GIFTCODE);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["game_name"] = "Puzzle Monsters";
        tContent.m_HTTP_Data["campain_name"] = eventName;
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    /// <summary>
    /// The rewards go in as a JSON string built by concatenation, so gold 100 and rune 5 give
    /// {"total_gold":100,"total_runes":5}; both dates are sent as typed.
    /// </summary>
    private void f_GenerateGiftCode(string eventName, string fromDay, string toDay, int total, int gold, int rune)
    {
        string tEmbed = "{";
        tEmbed += "\"total_gold\":" + gold +",";
        tEmbed += "\"total_runes\":" + rune;
        tEmbed += "}";

        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.GENERATE_GIFTCODE);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["game_name"] = "Puzzle Monsters";
        tContent.m_HTTP_Data["platform_name"] = "Android";
        tContent.m_HTTP_Data["start_date"] = fromDay;
        tContent.m_HTTP_Data["end_date"] = toDay;
        tContent.m_HTTP_Data["code_count"] = total.ToString();
        tContent.m_HTTP_Data["campain_name"] = eventName;
        tContent.m_HTTP_Data["embed_data"] = tEmbed;      
        tContent.m_HTTP_Data["generate_command"] = "no command";
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    /// <summary>
    /// Sends the device's unique identifier as the activator info along with the code.
    /// </summary>
    private void f_ValidateGiftCode(string  code)
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.VALIDATE_GIFTCODE);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["game_name"] = "Puzzle Monsters";
        tContent.m_HTTP_Data["platform_name"] = "Android";
        tContent.m_HTTP_Data["gift_code"] = code;
        tContent.m_HTTP_Data["activator_info"] = SystemInfo.deviceUniqueIdentifier;
        tContent.m_HTTP_Data["pass"] = m_Password;

        f_AddRequest(tContent.m_RequestType, tContent);
    }
    //--------------------------
    // Ban User
    private void f_BanUser(string facebookid)
    {
        // Ban and unban send the same fields and differ only in request type, which selects the
        // server path.
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.BAN_USER);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["pass"] = m_Password;
        tContent.m_HTTP_Data["facebook_id"] = facebookid;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    private void f_UnbanUser(string facebookid)
    {
        cRequestSettingBase tContent = new cRequestSettingBase(SETTING_REQUEST_TYPE.UNBAN_USER);
        tContent.m_HTTP_Data = new Dictionary<string, string>();
        tContent.m_CallbackFunc = new CallBackFunc_Setting(f_CallbackAction);
        tContent.m_HTTP_Data["pass"] = m_Password;
        tContent.m_HTTP_Data["facebook_id"] = facebookid;

        f_AddRequest(tContent.m_RequestType, tContent);
    }

    /// <summary>
    /// The switch uses the type parameter, not data.m_RequestType; every caller passes the same
    /// value for both, so the path and the callback handling agree.
    /// </summary>
    private void f_AddRequest(SETTING_REQUEST_TYPE type, cRequestSettingBase data)
    {
        switch(type)
        {
            // Normal map types keep the constructor's "get"; every other case sets "post".
            case SETTING_REQUEST_TYPE.GET_NORMAL_MAP_SETTING:
                data.m_HTTP_Path = "/get_normal_map_setting";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.SET_NORMAL_MAP_SETTING:
                data.m_HTTP_Path = "/set_normal_map_setting";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.GET_ELEMENT_MAP_SETTING:
                data.m_HTTP_Path = "/get_element_map_setting";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.SET_ELEMENT_MAP_SETTING:
                data.m_HTTP_Path = "/set_element_map_setting";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
        // GIFT CODE
            case SETTING_REQUEST_TYPE.GET_EVENTS_GIFTCODE:
                data.m_HTTP_Path = "/portal_giftcode";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.GENERATE_GIFTCODE:
                data.m_HTTP_Path = "/generate_giftcode";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.GET_GIFTCODE:
                data.m_HTTP_Path = "/portal_giftcode_detail";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.VALIDATE_GIFTCODE:
                data.m_HTTP_Path = "/portal_validate_giftcode";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
        // BAN USER
            case SETTING_REQUEST_TYPE.BAN_USER:
                data.m_HTTP_Path = "/portal_ban_user";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;
            case SETTING_REQUEST_TYPE.UNBAN_USER:
                data.m_HTTP_Path = "/portal_unban_user";
                data.m_HTTP_Method = "post";
                f_HTTP_Settings(data);
                break;

        }
    }

    /// <summary>
    /// For "get", each field is appended as "&amp;key=value" after the fixed "?dummy=0", so {pass:
    /// x} yields address + path + "?dummy=0&amp;pass=x"; the fixed first pair lets every field
    /// start with '&amp;'.
    /// </summary>
    private void f_HTTP_Settings(cRequestSettingBase data)
    {
        string aHTTP_Data = string.Empty;
        if(data.m_HTTP_Method.StartsWith("get"))
        {
            // Aggregate all data field
            if (data.m_HTTP_Data != null)
            {
                foreach (var param in data.m_HTTP_Data.Keys)
                {
                    string param_str = "&" + param + "=" + data.m_HTTP_Data[param];
                    aHTTP_Data += param_str;
                }
            }
            
            StringBuilder aBuilder = new StringBuilder(1024);
            aBuilder.Append(f_GetHttpAddress());
            aBuilder.Append(data.m_HTTP_Path);
            aBuilder.Append("?dummy=0");
            aBuilder.Append(aHTTP_Data);
            string url = aBuilder.ToString();

            // Only the address and path are logged, not the query string holding the fields.
            Debug.Log("HTTP request = " + f_GetHttpAddress() + data.m_HTTP_Path);
            WWW www = new WWW(url);
            StartCoroutine(f_WaitForRequest(www, data));
        }
        else
        {
            // POST requests put the fields in the form body, so the URL carries only "?dummy=0".
            WWWForm form = new WWWForm();
            if (data.m_HTTP_Data != null)
            {
                foreach (var param in data.m_HTTP_Data.Keys)
                {
                    form.AddField(param, data.m_HTTP_Data[param]);
                }
            }
            
            StringBuilder aBuilder = new StringBuilder(1024);
            aBuilder.Append(f_GetHttpAddress());
            aBuilder.Append(data.m_HTTP_Path);
            aBuilder.Append("?dummy=0");
            
            string url = aBuilder.ToString();
            Debug.Log("HTTP request = " + aBuilder.ToString());
            WWW www = new WWW(url, form);
            StartCoroutine(f_WaitForRequest(www, data));
        }
    }

    /// <summary>
    /// Yielding the WWW suspends the coroutine until the request finishes; the callback runs inside
    /// try, so an exception in it, including a failed cast or file write, is logged here instead of
    /// stopping the coroutine.
    /// </summary>
    private System.Collections.IEnumerator f_WaitForRequest(WWW www, cRequestSettingBase data)
    {
        yield return www;

        // check for errors
        try
        {
            if (www.error == null && data.m_CallbackFunc != null)
            {
                if (data.m_CustomData != null)
                {
                    Dictionary<string, System.Object> customData = new Dictionary<string, System.Object>
                    {
                        { "response", www.text },
                        { "custom_data", data.m_CustomData }
                    };

                    data.m_CallbackFunc(data.m_RequestType, RESPONSE_TYPE.SUCCESS, customData);
                }
                else
                {
                    data.m_CallbackFunc(data.m_RequestType, RESPONSE_TYPE.SUCCESS, www.text);
                }
            }
            else if (data.m_CallbackFunc != null)
            {
                // Any non-null error is reported as UNKNOWN with the error text as the result,
                // even though a callback may not expect a failure string.
                data.m_CallbackFunc(data.m_RequestType, RESPONSE_TYPE.UNKNOWN, www.error);
            }
        } 
        catch (Exception aE)
        {
            Debug.Log("WaitForRequest error : "+ aE.ToString());
        }
    }
        
    private string f_GetHttpAddress()
    {
        StringBuilder aBuilder = new StringBuilder();
        if(cGlobalSettings.Instance.m_HTTPS)
        {
            aBuilder.Append("https://");
        }
        else
        {
            aBuilder.Append("http://");
        }
        aBuilder.Append(cGlobalSettings.Instance.m_ServerDomain);
        aBuilder.Append(":");
        aBuilder.Append("1088");
        return aBuilder.ToString();
    }
    
#endregion

    private void f_CallbackAction(cServerSettings.SETTING_REQUEST_TYPE requestType, RESPONSE_TYPE responseType, System.Object result)
    {
        // Every reply, including failures, is cast to string; a reply that starts with the code "999"
        // is treated as a rejected password and nothing is written to disk.
        string tReturn = (string)result;
        if(tReturn.StartsWith("999"))
        {
            m_Log.f_AddLog("Wrong password or password is not found! Check your password and try again!");
            return;
        }

        // Gift code and ban replies are saved to a single file per page, so each new reply
        // replaces the previous one.
        switch (requestType)
        {
            case SETTING_REQUEST_TYPE.GET_NORMAL_MAP_SETTING:
                // The reply is saved under a file name appended to m_DefaultElementPath, while the
                // log line shows only that path.
                f_ParsingCheckout_NormalMapSetting((string)result);
                m_Log.f_AddLog("Get and Saving To " + m_DefaultElementPath);
            break;

            case SETTING_REQUEST_TYPE.SET_NORMAL_MAP_SETTING:
                m_Log.f_AddLog("Return from server: " + (string)result);
            break;

            case SETTING_REQUEST_TYPE.GET_ELEMENT_MAP_SETTING:
                f_ParsingCheckout_ElementMapSetting((string)result);
                m_Log.f_AddLog("Get and Saving To " + m_DefaultElementPath);
            break;
            case SETTING_REQUEST_TYPE.SET_ELEMENT_MAP_SETTING:
                m_Log.f_AddLog("Return from server: " + (string)result);
            break;
       // GIFT CODE
            case SETTING_REQUEST_TYPE.GET_EVENTS_GIFTCODE:
            System.IO.File.WriteAllText(m_DefaultGiftCodePath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultGiftCodePath);
            break;
            case SETTING_REQUEST_TYPE.GET_GIFTCODE:
            System.IO.File.WriteAllText(m_DefaultGiftCodePath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultGiftCodePath);
            break;
            case SETTING_REQUEST_TYPE.GENERATE_GIFTCODE:
            System.IO.File.WriteAllText(m_DefaultGiftCodePath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultGiftCodePath);
            break;
            case SETTING_REQUEST_TYPE.VALIDATE_GIFTCODE:
            System.IO.File.WriteAllText(m_DefaultGiftCodePath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultGiftCodePath);
            break;

        // BAN USER
            case SETTING_REQUEST_TYPE.BAN_USER:
            System.IO.File.WriteAllText(m_DefaultUserBanPath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultUserBanPath);
            break;
            case SETTING_REQUEST_TYPE.UNBAN_USER:
            System.IO.File.WriteAllText(m_DefaultUserBanPath, (string)result);
            m_Log.f_AddLog("Get and Saving To " + m_DefaultUserBanPath);
            break;
        }

        // Logged after every request type handled by the switch; only the "999" branch returns
        // before it.
        m_Log.f_AddLog("Done!");
    }
#region Parsing Result
    /// <summary>
    /// Drops the first and last characters and starts each object beginning with {"LV on its own
    /// line, so [{"LV":1}, {"LV":2}] becomes {"LV":1} and {"LV":2} on two lines; a reply shorter
    /// than two characters throws in Substring.
    /// </summary>
    private void f_ParsingCheckout_NormalMapSetting(string text)
    {
        text = text.Substring(1, text.Length-2);
        text = text.Replace(", {\"LV", "\n{\"LV");

        System.IO.File.WriteAllText(m_DefaultElementPath + "/normal_map_settings.txt", text);
    }

    /// <summary>
    /// Same reshaping, splitting before {"ELEMENT, but the result goes to m_DefaultElementPath
    /// itself, replacing that file.
    /// </summary>
    private void f_ParsingCheckout_ElementMapSetting(string text)
    {
        text = text.Substring(1, text.Length-2);
        text = text.Replace(", {\"ELEMENT", "\n{\"ELEMENT");

        System.IO.File.WriteAllText(m_DefaultElementPath, text);
    }
#endregion
    
#region Local Account
    /// <summary>
    /// Writes the three paths as JSON string fields by plain concatenation;
    /// f_Private_LoadDataFromLocal reads them back by the same names.
    /// </summary>
    private string f_GenerateSavingData_ForLocal()
    {
        string tJsonString = "{";
        tJsonString = tJsonString + "\"m_DefaultElementPath\":\"" + m_DefaultElementPath + "\",";
        tJsonString = tJsonString + "\"m_DefaultGiftCodePath\":\"" + m_DefaultGiftCodePath + "\",";
        tJsonString = tJsonString + "\"m_DefaultUserBanPath\":\"" + m_DefaultUserBanPath + "\"";
        tJsonString = tJsonString + "}";

        return tJsonString;
    }

    /// <summary>
    /// Saving only after a load has run keeps a quit that happens before Start from overwriting
    /// stored paths with unset values.
    /// </summary>
    private void f_Private_SaveDataToLocal()
    {
        if (!m_IsAlreadyLoadGameFromLocal)
        {
            return;
        }

        string tJsonString = f_GenerateSavingData_ForLocal();

        // The JSON is encrypted before storage, and PlayerPrefs.Save flushes it to disk straight
        // away.
        string tEncryptJSON = StringCipher.Instance.Encrypt(tJsonString);
        PlayerPrefs.SetString("com.mibetor.puzzle_settings", tEncryptJSON);

        cLog.Instance.f_Debug("Saving data to local = " + tJsonString);
        PlayerPrefs.Save();
    }

    private void f_Private_LoadDataFromLocal()
    {
        // Set before the key check, so saving on quit is allowed even on a first run with nothing
        // stored.
        m_IsAlreadyLoadGameFromLocal = true;
        if (!PlayerPrefs.HasKey("com.mibetor.puzzle_settings"))
        {
            // nothing to load
            return;
        }

        string tValue = PlayerPrefs.GetString("com.mibetor.puzzle_settings");
        string tDecryptData = StringCipher.Instance.Decrypt(tValue);

        cLog.Instance.f_Debug("Loading data From Local = " + tDecryptData);

        JSONNode tData = JSON.Parse(tDecryptData);

        // Each stored path replaces the default set in Start.
        m_DefaultElementPath = (string)tData["m_DefaultElementPath"];
        m_DefaultGiftCodePath = (string)tData["m_DefaultGiftCodePath"];
        m_DefaultUserBanPath = (string)tData["m_DefaultUserBanPath"];
    }
#endregion

    /// <summary>
    /// Set only by f_Private_LoadDataFromLocal and read by f_Private_SaveDataToLocal.
    /// </summary>
    private bool            m_IsAlreadyLoadGameFromLocal;
    /// <summary>
    /// This placeholder is what every request sends until the main menu field is edited.
    /// </summary>
    private string          m_Password = "Your Password";
    /// <summary>
    /// Replaced with a fresh, empty log at a new position when the gift code or ban page is
    /// entered; all pages append to and draw this one field.
    /// </summary>
    private LOG_STRUCT      m_Log;
    private Texture2D       m_LineTexture;
}
