/// <summary>
/// Answer to a server request: the request, how it ended, and the reply (the body text, or the
/// reply with the request's custom data).
/// </summary>
public delegate void CallBackFunc_Action(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result);
