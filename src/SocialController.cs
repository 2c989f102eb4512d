/*
 * Wraps the Facebook SDK: it initializes the SDK, logs in, uploads screenshots and keeps the list
 * of social users. After login, or at start when already logged in, the profile request leads to
 * facebookCallback, which builds a short profile string and compares it with the one stored
 * locally. A changed profile is stored and sent to the web server, and the server's answer leads
 * to the friends request; an unchanged profile goes straight to the friends request.
 * getSocialUsersCallback then rebuilds socialUsers from the server's answer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook;
using SimpleJSON;

public class SocialController : MonoBehaviour {
	public List<SocialUser> socialUsers;
	
	private PopupProgress progress;
	
	private Callback loginCallback;
	private Callback shareCallback;
	
	public bool isFBinit { get { return FB.IsInitialized; } }
	public bool isLoggedIn { get { return FB.IsLoggedIn;}}

	void Awake()
	{
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(InitCallback, OnHideUnity);
		} else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
		
		// Starts empty; only getSocialUsersCallback fills it.
		socialUsers = new List<SocialUser>();
	}
	
	void InitCallback ()
	{
		if (FB.IsInitialized) 
		{
			// Signal an app activation App Event
			FB.ActivateApp();
			if (FB.IsLoggedIn)
				getProfileInfo();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	public void login(Callback _callback=null) {
		// The callback is stored even when no login starts, and it runs only from onLoggedIn after
		// a successful login.
		loginCallback = _callback;
		if (isFBinit && !isLoggedIn)
		{
			Debug.Log("LOGIN START");
			FB.Login("user_friends,publish_actions", onLoggedIn);
		} else {
			
		}
	}
	
	public void getProfileInfo() {
		if (isFBinit && isLoggedIn) {
			FB.API("/me?fields=name,email,friends", HttpMethod.GET, facebookCallback);
		}
	}
	
	public void shareImage(Texture2D texture, string description, Callback _cb) {
		shareCallback = _cb;
		byte[] bytes = texture.EncodeToPNG();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", bytes, "screenshot.png");
		// The description is sent under a field named after the texture.
		wwwForm.AddField(texture.name, description);
		FB.API("me/photos", HttpMethod.POST, callbackUploadImage, wwwForm);
		
		// The progress popup opened here is closed by callbackUploadImage, which also reports
		// success or failure.
		progress = Popup.createPopup(PopupType.Progress, null, string.Empty, null) as PopupProgress;
	}
	
	private void callbackUploadImage(FBResult result) {
		progress.closeMe();
		
		PopupMassage pm = Popup.createPopup(PopupType.Message, null, string.Empty, null) as PopupMassage;
		
		if (string.IsNullOrEmpty(result.Error)) {
			pm.setTitle("shareSuccess", true);
		} else {
			pm.setTitle("shareError", true);
		}
		
		if (shareCallback!=null)
			shareCallback();
	}
	
	/// <summary>
	/// On cancel, neither the login callback nor the profile request runs.
	/// </summary>
	void onLoggedIn(FBResult result) {
		if (FB.IsLoggedIn) 
		{
			Debug.Log("LOGGED ID: "+FB.UserId);
			if (loginCallback!=null)
				loginCallback();
			
			getProfileInfo();
		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}
	
	public string getFacebookID() {
		string id = string.Empty;
		
		if (FB.IsInitialized && FB.IsLoggedIn)
			id = FB.UserId;
		
		return id;
	}
	
	private void facebookCallback(FBResult result) {
		if (result.Error != null)
		{
			Debug.Log("ERROR:"+result.Error);
			return;
		}
		
		Debug.Log("FB PROFILE LOADED");
		JSONNode node = JSON.Parse(result.Text);
		
		int playerID = DB.obj.getPlayerId();
		string playerFBID = FB.UserId;
		
		string playerName = string.Empty;
		if (node["name"] != null) {
			playerName = node["name"].Value;
		}
		
		string playerEmail = string.Empty;
		if (node["email"] != null) {
			playerEmail = node["email"].Value;
		}
		
		string playerFriends = string.Empty;
		// Friend ids are joined with commas, and entries without an id are skipped; ids 7 and 8
		// give 7,8.
		if (node["friends"]!=null && node["friends"]["data"]!=null) {
			JSONArray friendsArr = node["friends"]["data"].AsArray;
			
			for (int i=0; i<friendsArr.Count; i++) {
				if (friendsArr[i]!=null && friendsArr[i]["id"]!=null) {
					if (playerFriends.Length>0)
						playerFriends += ",";
					
					playerFriends += (string)friendsArr[i]["id"];
				}
			}
		}
		
		//	create profile string for local save
		
		string newFBProfile = createFBProfileString(playerFBID, playerName, playerEmail, playerFriends);
		
		//	LOCAL BASE !!!!!
		
		string localFBProfile = DB.obj.getFBProfile();
		
		if (newFBProfile!=localFBProfile) {
			//	overwrite local
			
			DB.obj.setFBProfile(newFBProfile);
			
			// Score and progress come from the local player info and are sent along with the
			// profile.
			int playerScore = DB.obj.getPlayerInfo().totalScore;
			
			int playerProgress = DB.obj.getPlayerInfo().levelCompleted;
			
			UberMind.instance.web.sendFacebookInfo(new WwwCalback(sendProfileCallback), playerFBID, playerName, playerEmail, playerFriends, playerScore, playerProgress);
		} else {
			//	load social users
			
			UberMind.instance.web.getFBFriends(new WwwCalback(getSocialUsersCallback), FB.UserId, 0);
		}
	}
	
	public void sendProfileCallback(JSONNode _node) {
		Debug.Log("FB PROFILE SENDED");
		
		//	load social users
		
		UberMind.instance.web.getFBFriends(new WwwCalback(getSocialUsersCallback), FB.UserId, 0);
	}
	
	public void getSocialUsersCallback(JSONNode node) {
		Debug.Log(node);
		
		// The list is replaced by the users of this answer, so a repeated call adds nobody twice.
		if (node["socialUsers"]!=null) {
			socialUsers.Clear();
			JSONArray socArr = node["socialUsers"].AsArray;
			
			for (int i=0; i<socArr.Count; i++) {
				if (socArr[i]!=null && socArr[i]["fb_id"]!=null) {
					FBUser fbu = new FBUser();
					// Setting id starts loading the user's picture, so pic stays null until that
					// image arrives.
					fbu.id = socArr[i]["fb_id"].Value;
					fbu.name = socArr[i]["name"].Value;
					// A missing or unparsable score or progress leaves the field at 0.
					int.TryParse(socArr[i]["score"].Value, out fbu.score);
					int.TryParse(socArr[i]["progress"].Value, out fbu.progress);
					
					socialUsers.Add(fbu);
				}
			}
		}
		
		Debug.Log("SOCIAL USERS COUNT: "+socialUsers.Count);
	}
	
	private void OnHideUnity(bool isGameShown) {}
	
	/// <summary>
	/// For example, id 42, name Ann, no email and friends 7,8 give 42|Ann||3, because only the
	/// length of the friends string enters.
	/// </summary>
	public static string createFBProfileString(string _id, string _name, string _email, string _friends) {
		return _id+"|"+_name+"|"+_email+"|"+_friends.Length;
	}
}

public class FBUser: SocialUser {
	protected override void loadImg () {
		Vector2 imgScale = new Vector2(80, 80);
			// Requests an 80 by 80 picture from the Graph API for this user's id; imgLoaded turns
			// the result into the sprite.
			UberMind.instance.web.getImgFromWeb(new WwwIMGCalback(imgLoaded), imgScale, "https://graph.facebook.com/"+_id+"/picture?width="+imgScale.x+"&height="+imgScale.y);
	}
}

public class SocialUser {
	
	public string name;
	public int score;
	public int progress;
	
	protected Sprite img;
	protected string _id;
	
	public string id {
		get { return _id; }
		set {
			_id = value;
			
			// Every assignment, even of the same id, calls loadImg again.
			loadImg();
		}
	}
	public Sprite pic { get { return img; } }
	
	protected virtual void loadImg() {}		//should be overrided
	
	
	public void imgLoaded (Texture2D texture)
	{
		// The sprite covers the whole texture, with its pivot at the centre.
		img = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f));
	}
}
