/// <summary>
/// The server's reply starts with a three-digit status code and one separator, e.g. "200:body".
/// cServerConnector casts the code to this type when it is one of 001-015, 100-102, 200-202, 300,
/// 400-402; any other start gives UNKNOWN. The codes the game names:
///   200 SUCCESS                 the request did what it asked (a login's body is the session token)
///   201 NOT_EXIST_LEADER_BOARD  done, but there is no leaderboard (handled like SUCCESS)
///   202 NOT_EXIST_HELPER        done, but there are no helpers (handled like SUCCESS)
///   401 TOKEN_INVALID           the session token is not valid: the client logs in again, then resends
/// Any other listed code is a failure the client meets by going offline. The rest of the names are
/// the client's own outcomes and lie outside the server's codes.
/// </summary>
public enum RESPONSE_TYPE
{
	NONE = 0,
	SUCCESS = 200,
	NOT_EXIST_LEADER_BOARD = 201,
	NOT_EXIST_HELPER = 202,
	TOKEN_INVALID = 401,
	UNKNOWN = 1000,
	NETWORK_NO_CONNECTION = 1001,
	NETWORK_NO_TOKEN = 1002,
	NETWORK_GO_OFFLINE_MODE = 1003,
	NETWORK_CONTINUE_OFFLINE_MODE = 1004,
	NETWORK_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT_FAILED = 1005,
	FAILED_LOGIN_TO_FACEBOOK = 1006,
}
