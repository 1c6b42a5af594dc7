// Stand-in for the game's server: the game API (port 1099), the IAP verification and the admin portal
// (port 1088), and what the fixed web hosts the engine's host map sends here would serve (avatar pictures,
// the cross-promote list and its images). Bound to 127.0.0.1; every path on every port; all state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BigGustave;

namespace GameServer
{
    public class Server
    {
        // Status codes: the first three characters of a game API reply, then one separator, then the body
        // (cServerConnector.f_WaitForRequest). The values are those of src/RESPONSE_TYPE.cs.
        public const string SUCCESS = "200";
        public const string NOT_EXIST_LEADER_BOARD = "201";
        public const string NOT_EXIST_HELPER = "202";
        public const string FAILED = "400";   // any other listed code: a failure, the client goes offline
        public const string TOKEN_INVALID = "401";

        public const string c_DefaultAdminPassword = "admin";
        // A reply of the admin portal that starts with "999" means a wrong password to cServerSettings.
        private const string c_WrongPassword = "999: wrong password";
        private const string c_NoBooks = "-1_-1_-1_-1_-1_-1_-1_-1_-1_-1|-1_-1_-1";
        private const string c_CrossPromote = "{\"ID1\":{\"N\":\"Another Game\",\"S\":\"android\","
            + "\"LS\":\"https://files.example/cross_promote/another_game_landscape.png\","
            + "\"PT\":\"https://files.example/cross_promote/another_game_portrait.png\","
            + "\"L\":\"market://details?id=com.example.anothergame\"}}";
        private const string c_CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private static readonly JsonSerializerOptions c_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private class User
        {
            public string m_ID, m_FbID, m_FbToken, m_Name, m_Game;
            public DateTime m_LastLogin;
            public HashSet<string> m_Friends = new HashSet<string>();
            public Dictionary<string, string> m_Profiles = new Dictionary<string, string>();   // filter (game) -> cloud JSON
        }

        private class Message
        {
            public string m_ID, m_From, m_To, m_Filter, m_Body;
            public DateTime m_Created;
        }

        private class GiftCode
        {
            public string m_Code, m_Campaign, m_Game, m_Platform, m_Embed, m_Activator;
            public DateTime m_Start, m_End;
        }

        public TextWriter m_Log;   // one line a request (path only), or nothing when null

        private readonly string m_AdminPassword;
        private readonly object m_Lock = new object();
        private readonly Dictionary<string, User> m_Users = new Dictionary<string, User>();          // "facebook:<fbId>" -> user
        private readonly Dictionary<string, string> m_Sessions = new Dictionary<string, string>();   // token -> user id
        private readonly List<Message> m_Messages = new List<Message>();
        private readonly Dictionary<string, Dictionary<string, int>> m_Boards = new Dictionary<string, Dictionary<string, int>>();
        private readonly HashSet<string> m_Banned = new HashSet<string>();   // facebook ids
        private readonly SortedDictionary<int, string> m_NormalMapSettings = new SortedDictionary<int, string>();
        private string m_ElementMapSetting = string.Empty;
        private readonly List<GiftCode> m_GiftCodes = new List<GiftCode>();
        private int m_MessageCount;
        private readonly Random m_Random = new Random();
        private readonly Dictionary<string, Func<Dictionary<string, string>, string>> m_Handlers;
        private HttpListener m_Listener;

        public Server(string adminPassword = c_DefaultAdminPassword)
        {
            m_AdminPassword = adminPassword;
            m_Handlers = new Dictionary<string, Func<Dictionary<string, string>, string>>
            {
                // game API, no session token
                ["/login"] = f_Login,
                ["/get_time"] = p => R(SUCCESS, f_Time(DateTime.Now)),
                ["/get_element_map_setting"] = p => p.ContainsKey("pass")
                    ? f_Admin(q => m_ElementMapSetting.StartsWith("[") ? m_ElementMapSetting : "[" + m_ElementMapSetting + "]")(p)
                    : R(SUCCESS, m_ElementMapSetting),
                ["/get_strange_helper"] = f_GetStrangeHelper,
                ["/validate_giftcode"] = f_ValidateGiftCode,
                // game API, with a session token
                ["/checking_ban"] = f_User((u, p) => R(SUCCESS, J(new { banned = f_IsBanned(u) ? "Y" : "N" }))),
                ["/profile"] = f_User(f_GetProfile),
                ["/set_profile"] = f_User(f_SetProfile),
                ["/getmessage"] = f_User(f_GetMessage),
                ["/get_message_from_user"] = f_User(f_GetMessage),
                ["/sendmessage"] = f_User(f_SendMessage),
                ["/deletemessage"] = f_User((u, p) => f_DeleteMessages(u, new[] { f_Get(p, "id") })),
                ["/deletemultimessage"] = f_User(f_DeleteMultiMessage),
                ["/get_helper"] = f_User(f_GetHelper),
                ["/get_leaderboard"] = f_User(f_GetLeaderBoard),
                ["/post_score"] = f_User(f_PostScore),
                ["/matching"] = f_User(f_Matching),
                ["/update_displayname"] = f_User(f_UpdateDisplayName),
                ["/get_normal_map_setting_with_levelid"] = f_User((u, p) =>
                    int.TryParse(f_Get(p, "levelid"), out int id) && m_NormalMapSettings.TryGetValue(id, out string line)
                        ? R(SUCCESS, "[" + line + "]") : R(FAILED, "no such level")),
                // IAP verification (billing: never paid)
                ["/iap_verification_android"] = p => J(new { package = f_Get(p, "package"), sku = f_Get(p, "sku"), purchased = false, developerPayload = "" }),
                // admin portal (raw replies, written to files by cServerSettings)
                ["/get_normal_map_setting"] = f_Admin(p => "[" + string.Join(", ", m_NormalMapSettings.Values) + "]"),
                ["/set_normal_map_setting"] = f_Admin(f_SetNormalMapSetting),
                ["/set_element_map_setting"] = f_Admin(f_SetElementMapSetting),
                ["/portal_giftcode"] = f_Admin(f_PortalGiftCode),
                ["/portal_giftcode_detail"] = f_Admin(f_PortalGiftCodeDetail),
                ["/generate_giftcode"] = f_Admin(f_GenerateGiftCode),
                ["/portal_validate_giftcode"] = f_Admin(f_PortalValidateGiftCode),
                ["/portal_ban_user"] = f_Admin(p => f_Get(p, "facebook_id").Length == 0 ? "ERROR: no facebook_id" : (m_Banned.Add(f_Get(p, "facebook_id")) ? "OK: user banned" : "OK: user was banned already")),
                ["/portal_unban_user"] = f_Admin(p => m_Banned.Remove(f_Get(p, "facebook_id")) ? "OK: user unbanned" : "OK: user was not banned"),
                // files.example
                ["/cross_promote/cross_promote.txt"] = p => c_CrossPromote,
            };
        }

        //---------------- listener
        public void Start(int[] ports)
        {
            m_Listener = new HttpListener();
            foreach (int port in ports.Distinct())
            {
                m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            }
            m_Listener.Start();
            HttpListener listener = m_Listener;
            Task.Run(() => f_Loop(listener));
        }

        public void Stop()
        {
            if (m_Listener != null)
            {
                m_Listener.Close();
                m_Listener = null;
            }
        }

        private async Task f_Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => f_Handle(context));
            }
        }

        private void f_Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                Dictionary<string, string> p = f_Params(context.Request);
                int status = 200;
                string type = "text/plain; charset=utf-8";
                byte[] body;
                string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if ((parts.Length == 2 && parts[1] == "picture") || (path.StartsWith("/cross_promote/") && path.EndsWith(".png")))
                {
                    // graph.facebook.com/<id>/picture and the cross-promote images: a plain square PNG
                    int w = int.TryParse(f_Get(p, "width"), out int pw) ? Math.Clamp(pw, 1, 512) : 100;
                    int h = int.TryParse(f_Get(p, "height"), out int ph) ? Math.Clamp(ph, 1, 512) : 100;
                    // The public graph.facebook.com/<id>/picture gives back that user's profile
                    // photo; this stub ignores whether the id belongs to any user and fills every
                    // pixel with one colour hashed from the first path segment. The same id always
                    // gets the same colour, and every cross-promote image shares one colour
                    // because its first segment is always "cross_promote".
                    body = f_Png(w, h, parts[0]);
                    type = "image/png";
                }
                else
                {
                    string text;
                    lock (m_Lock)
                    {
                        text = m_Handlers.TryGetValue(path, out var handler) ? handler(p) : null;
                    }
                    if (text == null)
                    {
                        status = 404;
                        text = "not found";
                    }
                    body = Encoding.UTF8.GetBytes(text);
                }
                m_Log?.WriteLine("GameServer " + context.Request.HttpMethod + " " + context.Request.Url.Port + path + " -> " + status);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                m_Log?.WriteLine("GameServer error: " + e.Message);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        //---------------- parameters: the query (sent unescaped by the game, so '+' stays '+') and the form body
        private static Dictionary<string, string> f_Params(HttpListenerRequest request)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            string raw = request.RawUrl ?? string.Empty;
            int q = raw.IndexOf('?');
            if (q >= 0)
            {
                f_AddPairs(p, raw.Substring(q + 1), false);
            }
            if (request.HasEntityBody)
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string type = request.ContentType ?? string.Empty;
                Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
                if (type.StartsWith("multipart/form-data") && boundary.Success)
                {
                    foreach (string part in body.Split("--" + boundary.Groups[1].Value))
                    {
                        int head = part.IndexOf("\r\n\r\n");
                        Match name = head < 0 ? Match.Empty : Regex.Match(part.Substring(0, head), "name=\"([^\"]*)\"");
                        if (name.Success)
                        {
                            string value = part.Substring(head + 4);
                            p[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                        }
                    }
                }
                else
                {
                    f_AddPairs(p, body, true);
                }
            }
            return p;
        }

        private static void f_AddPairs(Dictionary<string, string> p, string text, bool plusIsSpace)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                if (plusIsSpace)
                {
                    key = key.Replace('+', ' ');
                    value = value.Replace('+', ' ');
                }
                p[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
            }
        }

        private static string f_Get(Dictionary<string, string> p, string key)
        {
            return p.TryGetValue(key, out string value) ? value : string.Empty;
        }

        //---------------- helpers
        private static string R(string code, string body)
        {
            return code + ":" + body;
        }

        private static string J(object value)
        {
            return JsonSerializer.Serialize(value, c_Json);
        }

        private static string f_Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private Func<Dictionary<string, string>, string> f_User(Func<User, Dictionary<string, string>, string> handler)
        {
            return p => m_Sessions.TryGetValue(f_Get(p, "token"), out string id) ? handler(m_Users[id], p) : R(TOKEN_INVALID, "token invalid");
        }

        private Func<Dictionary<string, string>, string> f_Admin(Func<Dictionary<string, string>, string> handler)
        {
            return p => f_Get(p, "pass") == m_AdminPassword ? handler(p) : c_WrongPassword;
        }

        private bool f_IsBanned(User user)
        {
            return user.m_FbID != null && m_Banned.Contains(user.m_FbID);
        }

        // A user id as the game sends it back ("facebook:<id>", "<id>", or with more after a second colon).
        private User f_FindUser(string id)
        {
            if (m_Users.TryGetValue(id, out User user))
            {
                return user;
            }
            string fbId = id.StartsWith("facebook:") ? id.Substring(9) : id;
            int colon = fbId.IndexOf(':');
            m_Users.TryGetValue("facebook:" + (colon < 0 ? fbId : fbId.Substring(0, colon)), out user);
            return user;
        }

        // The id the game is given for a user: "facebook:<id>:<game>" (the friend list, the leaderboard, the messages'
        // senders and the matched enemy share it, and cMessageDataManager.f_GetAvatar takes the id between two colons).
        private static string f_PublicID(User user)
        {
            return user.m_ID + ":" + user.m_Game;
        }

        private static string f_BookList(User user, string filter)
        {
            if (user.m_Profiles.TryGetValue(filter, out string json)
                && (JsonNode.Parse(json)?["book_list"] as JsonValue)?.TryGetValue(out string books) == true && books.Contains('|'))
            {
                return books;
            }
            return c_NoBooks;
        }

        private static bool f_HasSkill(string books)
        {
            return books.Substring(books.IndexOf('|') + 1).Split('_').Any(s => int.TryParse(s, out int id) && id >= 0);
        }

        private object f_HelperEntry(User user, string filter)
        {
            return new { _id = f_PublicID(user), name = user.m_Name, last_login = f_Time(user.m_LastLogin), book_list = f_BookList(user, filter) };
        }

        //---------------- game API
        // request = LOGIN_FB_USER:<fbId>:<fbToken>:<udid>:<game> | LOGIN_ANO_USER:<id>:<token>:<udid>:<game> | FB_MATCH_FRIEND:<fbId>:<fbToken>:<udid>
        private string f_Login(Dictionary<string, string> p)
        {
            string[] f = f_Get(p, "request").Split(':');
            User user;
            switch (f[0])
            {
                case "LOGIN_FB_USER":
                case "LOGIN_ANO_USER":
                    if (f.Length < 5 || f[1].Length == 0 || f[2].Length == 0)
                    {
                        return R(FAILED, "login refused");
                    }
                    bool isFacebook = f[0] == "LOGIN_FB_USER";
                    string id = (isFacebook ? "facebook:" : "anonymous:") + f[1];
                    if (!m_Users.TryGetValue(id, out user))
                    {
                        user = new User { m_ID = id, m_FbID = isFacebook ? f[1] : null, m_Name = isFacebook ? "Player " + f[1] : "Guest" };
                        m_Users[id] = user;
                    }
                    user.m_FbToken = f[2];
                    user.m_Game = f[4];
                    user.m_LastLogin = DateTime.Now;
                    foreach (string old in m_Sessions.Where(s => s.Value == id).Select(s => s.Key).ToList())
                    {
                        m_Sessions.Remove(old);
                    }
                    string token = Guid.NewGuid().ToString("N");
                    m_Sessions[token] = id;
                    return R(SUCCESS, token);
                case "FB_MATCH_FRIEND":
                    // Every other Facebook user of this server counts as a friend of the one asking.
                    if (f.Length < 4 || !m_Users.TryGetValue("facebook:" + f[1], out user) || user.m_FbToken != f[2])
                    {
                        return R(FAILED, "not logged in");
                    }
                    foreach (User other in m_Users.Values.Where(u => u != user && u.m_FbID != null))
                    {
                        user.m_Friends.Add(other.m_ID);
                        other.m_Friends.Add(user.m_ID);
                    }
                    return R(SUCCESS, user.m_Friends.Count.ToString(CultureInfo.InvariantCulture));
            }
            return R(FAILED, "unknown request");
        }

        private string f_GetProfile(User user, Dictionary<string, string> p)
        {
            if (!user.m_Profiles.TryGetValue(f_Get(p, "filter"), out string json))
            {
                return R(SUCCESS, string.Empty);
            }
            JsonObject profile = JsonNode.Parse(json).AsObject();
            profile["banned"] = f_IsBanned(user) ? "Y" : "N";
            return R(SUCCESS, profile.ToJsonString(c_Json));
        }

        // value = Base64(UTF-8 cloud JSON)
        private string f_SetProfile(User user, Dictionary<string, string> p)
        {
            try
            {
                string json = Encoding.UTF8.GetString(Convert.FromBase64String(f_Get(p, "value")));
                if (JsonNode.Parse(json) is JsonObject)
                {
                    user.m_Profiles[f_Get(p, "filter")] = json;
                    return R(SUCCESS, "saved");
                }
            }
            catch (Exception)
            {
            }
            return R(FAILED, "value is not a Base64 JSON object");
        }

        private string f_GetMessage(User user, Dictionary<string, string> p)
        {
            string filter = f_Get(p, "filter");
            var list = m_Messages.Where(m => m.m_To == user.m_ID && m.m_Filter == filter).Select(m => new
            {
                m_ID = m.m_ID,
                m_FromUserID = f_PublicID(m_Users[m.m_From]),
                m_FromUserName = m_Users[m.m_From].m_Name,
                m_ToUserName = user.m_Name,
                m_Body = new { body = m.m_Body },
                m_CreateTime = f_Time(m.m_Created),
            });
            return R(SUCCESS, J(list));
        }

        private string f_SendMessage(User user, Dictionary<string, string> p)
        {
            User to = f_FindUser(f_Get(p, "to"));
            if (to == null || f_Get(p, "content").Length == 0)
            {
                return R(FAILED, "no such user or no content");
            }
            Message message = new Message
            {
                m_ID = (++m_MessageCount).ToString(CultureInfo.InvariantCulture),
                m_From = user.m_ID,
                m_To = to.m_ID,
                m_Filter = f_Get(p, "filter"),
                m_Body = f_Get(p, "content"),
                m_Created = DateTime.Now,
            };
            m_Messages.Add(message);
            return R(SUCCESS, message.m_ID);
        }

        private string f_DeleteMessages(User user, IEnumerable<string> ids)
        {
            HashSet<string> set = new HashSet<string>(ids);
            int count = m_Messages.RemoveAll(m => m.m_To == user.m_ID && set.Contains(m.m_ID));
            return R(SUCCESS, count.ToString(CultureInfo.InvariantCulture));
        }

        // id = ["id1","id2",...]
        private string f_DeleteMultiMessage(User user, Dictionary<string, string> p)
        {
            try
            {
                return f_DeleteMessages(user, JsonSerializer.Deserialize<string[]>(f_Get(p, "id")));
            }
            catch (Exception)
            {
                return R(FAILED, "id is not a JSON list of strings");
            }
        }

        private string f_GetHelper(User user, Dictionary<string, string> p)
        {
            List<object> list = user.m_Friends.Select(id => f_HelperEntry(m_Users[id], f_Get(p, "filter"))).ToList();
            return list.Count == 0 ? R(NOT_EXIST_HELPER, "no friend") : R(SUCCESS, J(list));
        }

        // No token: players of this game (a profile under the filter) with an equipped skill, latest logins first.
        private string f_GetStrangeHelper(Dictionary<string, string> p)
        {
            string filter = f_Get(p, "filter");
            List<object> list = m_Users.Values
                .Where(u => u.m_Profiles.ContainsKey(filter) && f_HasSkill(f_BookList(u, filter)))
                .OrderByDescending(u => u.m_LastLogin).Take(10)
                .Select(u => f_HelperEntry(u, filter)).ToList();
            return list.Count == 0 ? R(NOT_EXIST_HELPER, "no helper") : R(SUCCESS, J(list));
        }

        private string f_PostScore(User user, Dictionary<string, string> p)
        {
            if (!int.TryParse(f_Get(p, "lb_score"), out int score) || f_Get(p, "lb_name").Length == 0)
            {
                return R(FAILED, "lb_name or lb_score missing");
            }
            if (!m_Boards.TryGetValue(f_Get(p, "lb_name"), out Dictionary<string, int> board))
            {
                board = m_Boards[f_Get(p, "lb_name")] = new Dictionary<string, int>();
            }
            board[user.m_ID] = board.TryGetValue(user.m_ID, out int old) ? Math.Max(old, score) : score;
            return R(SUCCESS, board[user.m_ID].ToString(CultureInfo.InvariantCulture));
        }

        private string f_GetLeaderBoard(User user, Dictionary<string, string> p)
        {
            if (!m_Boards.TryGetValue(f_Get(p, "lb_name"), out Dictionary<string, int> board))
            {
                return R(NOT_EXIST_LEADER_BOARD, "no leaderboard");
            }
            bool onlyFriends = f_Get(p, "only_friend") == "1";
            var entries = board.Where(e => !onlyFriends || e.Key == user.m_ID || user.m_Friends.Contains(e.Key))
                .OrderByDescending(e => e.Value).Select(e => new { id = f_PublicID(m_Users[e.Key]), score = e.Value });
            var me = new { id = f_PublicID(user), score = board.TryGetValue(user.m_ID, out int mine) ? mine : 0 };
            return R(SUCCESS, J(new { m_Data = new { me, entries } }));
        }

        // An opponent for a battle: another Facebook user, picked by the counter the game sends.
        private string f_Matching(User user, Dictionary<string, string> p)
        {
            List<User> others = m_Users.Values.Where(u => u != user && u.m_FbID != null).OrderBy(u => u.m_ID, StringComparer.Ordinal).ToList();
            if (others.Count == 0)
            {
                return R(SUCCESS, string.Empty);
            }
            int counter = int.TryParse(f_Get(p, "counter"), out int c) ? c : m_Random.Next();
            User enemy = others[(int)((uint)counter % (uint)others.Count)];
            JsonObject userData = new JsonObject();
            foreach (KeyValuePair<string, string> profile in enemy.m_Profiles)
            {
                userData[profile.Key] = JsonNode.Parse(profile.Value);
            }
            JsonObject reply = new JsonObject
            {
                ["m_ID"] = f_PublicID(enemy),
                ["m_Name"] = enemy.m_Name,
                ["m_LastLogin"] = f_Time(enemy.m_LastLogin),
                ["m_UserData"] = userData,
            };
            return R(SUCCESS, reply.ToJsonString(c_Json));
        }

        private string f_UpdateDisplayName(User user, Dictionary<string, string> p)
        {
            if (f_Get(p, "name").Length == 0)
            {
                return R(FAILED, "no name");
            }
            user.m_Name = f_Get(p, "name");
            return R(SUCCESS, user.m_Name);
        }

        // game_name, platform_name, gift_code, activator_info: a code is good once, between its dates.
        private string f_ValidateGiftCode(Dictionary<string, string> p)
        {
            GiftCode code = f_FindGiftCode(p);
            if (code == null)
            {
                return R(FAILED, "no such gift code");
            }
            if (code.m_Activator != null)
            {
                return R(FAILED, "gift code used already");
            }
            if (DateTime.Now < code.m_Start || DateTime.Now >= code.m_End.AddDays(1))
            {
                return R(FAILED, "gift code out of date");
            }
            code.m_Activator = f_Get(p, "activator_info");
            return R(SUCCESS, code.m_Embed);
        }

        private GiftCode f_FindGiftCode(Dictionary<string, string> p)
        {
            string text = f_Get(p, "gift_code").Trim().ToUpperInvariant();
            return m_GiftCodes.Find(g => g.m_Code == text && g.m_Game == f_Get(p, "game_name") && g.m_Platform == f_Get(p, "platform_name"));
        }

        //---------------- admin portal
        // value = Base64(one level line), levelid = 0-based level
        private string f_SetNormalMapSetting(Dictionary<string, string> p)
        {
            try
            {
                string line = Encoding.UTF8.GetString(Convert.FromBase64String(f_Get(p, "value"))).Trim();
                if (line.Length == 0)
                {
                    return "OK: empty line skipped";
                }
                if (int.TryParse(f_Get(p, "levelid"), out int level) && level >= 0 && JsonNode.Parse(line) != null)
                {
                    m_NormalMapSettings[level] = line;
                    return "OK: level saved";
                }
            }
            catch (Exception)
            {
            }
            return "ERROR: levelid or value (Base64 of a JSON line) is wrong";
        }

        // value = Base64(the element settings text: one JSON object with keys ELEMENT1..n)
        private string f_SetElementMapSetting(Dictionary<string, string> p)
        {
            try
            {
                string text = Encoding.UTF8.GetString(Convert.FromBase64String(f_Get(p, "value"))).Trim();
                if (JsonNode.Parse(text) != null)
                {
                    m_ElementMapSetting = text;
                    return "OK: element map settings saved";
                }
            }
            catch (Exception)
            {
            }
            return "ERROR: value is not Base64 of a JSON text";
        }

        private static string f_Date(DateTime date)
        {
            return date.Day + "-" + date.Month + "-" + date.Year;
        }

        private string f_PortalGiftCode(Dictionary<string, string> p)
        {
            var events = m_GiftCodes.GroupBy(g => (g.m_Campaign, g.m_Game, g.m_Platform)).Select(e => new
            {
                campain_name = e.Key.m_Campaign,
                game_name = e.Key.m_Game,
                platform_name = e.Key.m_Platform,
                start_date = f_Date(e.First().m_Start),
                end_date = f_Date(e.First().m_End),
                code_count = e.Count(),
                used_count = e.Count(g => g.m_Activator != null),
                embed_data = e.First().m_Embed,
            });
            return J(events);
        }

        private string f_PortalGiftCodeDetail(Dictionary<string, string> p)
        {
            var codes = m_GiftCodes.Where(g => g.m_Game == f_Get(p, "game_name") && g.m_Campaign == f_Get(p, "campain_name"))
                .Select(g => new { gift_code = g.m_Code, used = g.m_Activator != null, activator_info = g.m_Activator });
            return J(codes);
        }

        // game_name, platform_name, start_date/end_date "D-M-YYYY", code_count, campain_name, embed_data (JSON)
        private string f_GenerateGiftCode(Dictionary<string, string> p)
        {
            string[] formats = { "d-M-yyyy" };
            if (!DateTime.TryParseExact(f_Get(p, "start_date"), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start)
                || !DateTime.TryParseExact(f_Get(p, "end_date"), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end)
                || !int.TryParse(f_Get(p, "code_count"), out int count) || count <= 0 || f_Get(p, "campain_name").Length == 0)
            {
                return "ERROR: start_date, end_date (D-M-YYYY), code_count or campain_name is wrong";
            }
            try
            {
                if (!(JsonNode.Parse(f_Get(p, "embed_data")) is JsonObject))
                {
                    return "ERROR: embed_data is not a JSON object";
                }
            }
            catch (Exception)
            {
                return "ERROR: embed_data is not a JSON object";
            }
            List<string> made = new List<string>();
            while (made.Count < count)
            {
                // Letters only, so no code holds "999" (the portal's wrong-password mark).
                string text = new string(Enumerable.Range(0, 10).Select(i => c_CodeLetters[m_Random.Next(c_CodeLetters.Length)]).ToArray());
                if (m_GiftCodes.Any(g => g.m_Code == text))
                {
                    continue;
                }
                m_GiftCodes.Add(new GiftCode
                {
                    m_Code = text, m_Campaign = f_Get(p, "campain_name"), m_Game = f_Get(p, "game_name"),
                    m_Platform = f_Get(p, "platform_name"), m_Embed = f_Get(p, "embed_data"), m_Start = start, m_End = end,
                });
                made.Add(text);
            }
            return J(new { campain_name = f_Get(p, "campain_name"), gift_codes = made });
        }

        // Tells whether a code would be accepted, without using it.
        private string f_PortalValidateGiftCode(Dictionary<string, string> p)
        {
            GiftCode code = f_FindGiftCode(p);
            string state = code == null ? "not found"
                : code.m_Activator != null ? "used"
                : (DateTime.Now < code.m_Start || DateTime.Now >= code.m_End.AddDays(1)) ? "out of date" : "valid";
            return J(new { gift_code = f_Get(p, "gift_code"), state, embed_data = code?.m_Embed });
        }

        //---------------- a plain PNG (one opaque colour from the name)
        private static byte[] f_Png(int width, int height, string name)
        {
            int hash = 17;
            foreach (char ch in name)
            {
                hash = hash * 31 + ch;
            }
            byte r = (byte)(64 + (hash & 0x7F));
            byte g = (byte)(64 + ((hash >> 8) & 0x7F));
            byte b = (byte)(64 + ((hash >> 16) & 0x7F));
            // with an (opaque) alpha channel: without one, the package writes a 4-bit palette that is cut short on odd widths
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    png.SetPixel(new Pixel(r, g, b, 255, false), x, y);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                png.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
