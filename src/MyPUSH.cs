/*
 * Registers the device for Google Cloud Messaging push only when no token is stored yet. Start
 * subscribes to the success and failure events before starting registration. On success the token
 * is saved locally and sent to the web server, whose answer may replace the saved token. Both
 * handlers unsubscribe from both events, so each registration attempt is handled once.
 */
using UnityEngine;
using UnionAssets.FLE;

public class MyPUSH : MonoBehaviour {
	// Use this for initialization
	void Start () {
		string token = DB.obj.getDeviceToken();
		
		// A stored token skips registration entirely; only its value is logged.
		if (token==string.Empty){
			Debug.Log("START REGISTER PUSH");
			SA_Singleton<GoogleCloudMessageService>.instance.addEventListener("cloud_message_service_registration_failed", OnAndroidRegFailed);
			SA_Singleton<GoogleCloudMessageService>.instance.addEventListener("cloud_message_service_registration_recived", OnAndroidRegstred);
			SA_Singleton<GoogleCloudMessageService>.instance.InitPushNotifications();
		
			Debug.Log("START LOAD TOKEN");
		} else {
			Debug.Log("TOKEN FROM BASE: "+token);
		}
	}
	
	private void OnAndroidRegFailed () {
		AN_PoupsProxy.showMessage("Reg Failed", "GCM Registration failed :(");
		
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener("cloud_message_service_registration_failed", OnAndroidRegFailed);
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener("cloud_message_service_registration_recived", OnAndroidRegstred);
	}
	
	private void OnAndroidRegstred () {		
		Debug.Log("TOKEN RECEIVED: "+SA_Singleton<GoogleCloudMessageService>.instance.registrationId);
		AN_PoupsProxy.showMessage("Push token received", "token: " + SA_Singleton<GoogleCloudMessageService>.instance.registrationId );
		// Saved before the server call, so the token is kept even if the server never answers.
		DB.obj.setDeviceToken(SA_Singleton<GoogleCloudMessageService>.instance.registrationId);
		
		UberMind.instance.web.sendDeviceToken(new WwwCalback(tokenCallback), SA_Singleton<GoogleCloudMessageService>.instance.registrationId);
		
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener("cloud_message_service_registration_failed", OnAndroidRegFailed);
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener("cloud_message_service_registration_recived", OnAndroidRegstred);
	}
	
	public void tokenCallback(SimpleJSON.JSONNode _node) {
		Debug.Log("TOKEN CALLBACK:");
		Debug.Log(_node);
		
		// A missing or false success flag leaves the token saved at registration in place.
		if (_node["success"]==null)
			return;
		
		if (_node["success"].Value=="false")
			return;
		
		if (_node["dev_token"]!=null) {
			Debug.Log("DEVICE TOKEN SAVED: "+_node["dev_token"].Value);
			
			DB.obj.setDeviceToken(_node["dev_token"].Value);
		}
	}
}
