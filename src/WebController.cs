/*
 * Sends game data to a web endpoint as POST forms, hands the parsed JSON replies to callbacks, and
 * downloads images into textures. Public methods build a dictionary of fields and pass it either
 * to sendInfo, which always posts, or to getInfo, which first checks an in-memory cache keyed by
 * request type. Both pack their arguments into one object array, because a coroutine started by
 * name takes a single argument. requestProcess unpacks it, posts the form with a reqtype field,
 * parses the reply and, for requests marked as gets, keeps the first reply for each type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using SimpleJSON;

public class WebController : MonoBehaviour 
{	
	private string url = "http://gameserver.example/gapi";
    /// <summary>
    /// Parsed replies keyed by request type; only requests started through getInfo fill it, and
    /// entries are never replaced or removed.
    /// </summary>
    private Dictionary <string, JSONNode> output;

    static Dictionary <string, int> yt;

    void Awake () 
    {
        output = new Dictionary<string, JSONNode>();
    }
    
	/// <summary>
	/// parms holds the callback, the request type, an optional field dictionary and, when a fourth
	/// element is present, the mark that the reply should be cached.
	/// </summary>
	IEnumerator requestProcess(object[] parms)
	{
        WWWForm _form = new WWWForm();
        WwwCalback _callback = parms[0] as WwwCalback;
        string _type = (string) parms[1];
                
        _form.AddField("reqtype", _type);
        
        if (parms.Length > 2) 
        {
            Dictionary<string, string> _info = parms[2] as Dictionary<string, string>;
            foreach (KeyValuePair<string, string> row in _info)
            {
                _form.AddField(row.Key, row.Value);
            }            
        }
        
        WWW www = new WWW(url, _form);

        yield return www;
        
        // A failed reply, or an empty one below, ends the coroutine here, so the callback does not
        // run in either case.
        if (www.error != null)
        {
            Debug.LogError(_type + "==" + www.error);            
            yield break;
        }

        if (www.text.Length == 0)
        {            
            yield break;
        }
        
        JSONNode node = JSON.Parse(www.text);
        if (_callback != null)
        {
            if (parms.Length > 3)
            {
                // Only the first reply for each type is stored; later replies still reach the
                // callback but leave the cache as it was.
                if (!output.ContainsKey(_type))
                {
                    output.Add(_type, node);
                }
            }            
            _callback.Invoke(node);
        }
    }
    
    public void reportLastActivity(WwwCalback _callback)
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("devID", DB.obj.getDeviceId());
        sendInfo(_callback, "reportLastActivity", _data);
    }
    
    public void sendPlayerInfo(WwwCalback _callback, int _playerID, int _progress, int _score, int _lastPushID)
    {
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("playerID", _playerID.ToString());
        _info.Add("progress", _progress.ToString());
        _info.Add("score", _score.ToString());
        _info.Add("lastPushID", _lastPushID.ToString());

        string fbID = UberMind.instance.social.getFacebookID();
        // The Facebook id is added only when it is a non-empty string.
        if (fbID.Length > 0)
        {            
            _info.Add("fbID", fbID);
        }
        
        sendInfo(_callback, "savePlayerInfo", _info);
    }

    public void sendFacebookInfo(WwwCalback _callback, string fbID, string fbName, string fbEmail, string fbFriends, int score, int progress)
    {
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("fbID", fbID);
        _info.Add("fbName", fbName);
        _info.Add("fbEmail", fbEmail);
        _info.Add("fbFriends", fbFriends);
        _info.Add("score", score.ToString());
        _info.Add("progress", progress.ToString());
        sendInfo(_callback, "sendFacebookInfo", _info);
    }
        
    public void registerDevice(WwwCalback _callback)
    {        
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("devID", SystemInfo.deviceUniqueIdentifier);
        _info.Add("devType", getDeviceType());
        _info.Add("devLang", GlobalVariables.language.ToString());
        sendInfo(_callback, "registerDevice", _info);
    }
        
    public void sendDeviceToken(WwwCalback _callback, string _token)
    {        
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("devID", DB.obj.getDeviceId());
        _info.Add("devToken", _token);
        Debug.Log("SEND DEVICE TOKEN FOR PUSH WITH DEV ID: " + DB.obj.getDeviceId());
        sendInfo(_callback, "sendDeviceToken", _info);
    }
    
    public void getFBFriends(WwwCalback _callback, string fbID, int _limit = 0)
    {
        Dictionary<string, string> _info = new Dictionary<string, string>();
        _info.Add("fbID", fbID);
        _info.Add("limit", _limit.ToString());
        getInfo(_callback, "getFBFriends", _info);
    }
    
    
    public void getTreasure(WwwCalback _callback)
    {
    }
    
    public void getDiscount(WwwCalback _callback)
    {        
        getInfo(_callback, "getDiscount", new Dictionary<string, string>());
    }
    
    public void getImgFromWeb(WwwIMGCalback _callback, Vector2 _size, string _url)
    {
        object[] _parms = new object[3];
        _parms[0] = _callback;
        _parms[1] = _size;
        _parms[2] = _url;
        
        Debug.Log("LOAD IMAGE: " + _url);
        StartCoroutine("getImgFromWebCor", _parms);
    }
    
    IEnumerator getImgFromWebCor(object[] parms)
    {
        WwwIMGCalback _callback = parms[0] as WwwIMGCalback;
        Vector2 _size = (Vector2)parms[1];
        string _url = (string) parms[2];
        
        Texture2D tex = new Texture2D((int) _size.x, (int) _size.y, TextureFormat.RGB24, false);
        // EscapeUriString percent-encodes characters such as spaces in the URL before the request
        // is made.
        WWW www = new WWW(System.Uri.EscapeUriString(_url));
        yield return www;
        // On an error the blank texture of the asked size is handed on, so callers always get one.
        if (www.error == null)
        {
            www.LoadImageIntoTexture(tex);
            Debug.Log("IMAGE LOADED");
        }
        
        // The callback runs whether or not the download succeeded.
        _callback.Invoke(tex);
    }
    
    private void sendInfo(WwwCalback _callback, string infoType, Dictionary<string, string> info)
    {
        object[] _parms = new object[3];
        _parms[0] = _callback;
        _parms[1] = infoType;
        _parms[2] = info;
        
        StartCoroutine("requestProcess", _parms);
    }
    
    private void getInfo(WwwCalback _callback, string infoType, Dictionary<string, string> info, bool ignoreLocal = false)
    {
        object[] _parms = new object[4];
        _parms[0] = _callback;
        _parms[1] = infoType;
        _parms[2] = info;
        _parms[3] = "get";
        // A cached reply is handed to the callback at once, before this method returns;
        // ignoreLocal forces a new request, but the older cached reply stays in the cache.
        if (output.ContainsKey (infoType) && !ignoreLocal)
        {
            _callback.Invoke(output[infoType]);
        }
        else
        {
            StartCoroutine("requestProcess", _parms);
        }
        
    }
    
    public static string getDeviceType()
    {
        // Android maps to 1, and every other platform, iPhone included, maps to 0.
        if (Application.platform == RuntimePlatform.Android) return "1";
        if (Application.platform == RuntimePlatform.IPhonePlayer) return "0";
        
        return "0";
    }
    
    public static TextureFormat getTextureFormatForPlatform()
    {
        // The device type code picks the texture format: 0 gives PVRTC RGB4 and 1 gives DXT1.
        switch (getDeviceType())
        {
            case "0": return TextureFormat.PVRTC_RGB4;
            case "1": return TextureFormat.DXT1;
            default: return TextureFormat.RGB24;
        }        
    }
}
