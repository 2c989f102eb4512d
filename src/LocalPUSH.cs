/*
 * Keeps the latest push received from the server and schedules Android local notifications. A JSON
 * push is parsed into a Push, stored in the DB as a pipe-separated string, and read back lazily
 * when its id is requested.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class LocalPUSH : MonoBehaviour {
	private Push lastPush;
	
	public void setLastPush(JSONNode _node) {
		Push newPush = new Push();
		
		if (_node["id"]!=null) {
			int.TryParse(_node["id"].Value, out newPush.id);
		}
		
		if (_node["text"]!=null) {
			newPush.text = _node["text"].Value;
		}
		
		if (_node["subinfo"]!=null) {
			newPush.subinfo = _node["subinfo"].Value;
		}
		
		if (_node["time"]!=null) {
			int.TryParse(_node["time"].Value, out newPush.time);
		}
		
		if (_node["status"]!=null) {
			int.TryParse(_node["status"].Value, out newPush.status);
		}
		
		Debug.Log("PUSH: ID="+newPush.id+"; TEXT="+newPush.text+"; SUBINFO="+newPush.subinfo+"; TIME="+newPush.time+"; STATUS="+newPush.status);
		// Pushes with id 0 or empty text are logged but neither stored nor kept as the last push.
		if (newPush.id!=0 && newPush.text.Length>0)
			DB.obj.setLastPush((lastPush = newPush).serialize());
	}
	
	public static void registerPush (string text, DateTime fireDate) {
		System.TimeSpan delay = fireDate - DateTime.Now;
		
		// The delay is rounded up to whole seconds, so a fire date 2.3 s ahead schedules at 3 s.
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(GlobalVariables.gameName, text, (int)Mathf.Ceil((float)delay.TotalSeconds));
	}
	
	public int getLastPushID() {
		// Loaded from the DB only on first request; an empty stored string gives id 0.
		if (lastPush==null)
			lastPush = new Push(DB.obj.getLastPush());
		
		return lastPush.id;
	}
}

public class Push {
	public int id;
	public string text;
	public string subinfo;
	public int time;
	public int status;
	
	public Push() {
		dropVars();
	}
	
	public Push(string serializedString) {
		dropVars();
		
		if (serializedString.Length==0)
			return;
		
		string[] fields = serializedString.Split('|');
		
		if (fields.Length>0)
			int.TryParse(fields[0], out id);
		
		if (fields.Length>1)
			text = fields[1];
		
		if (fields.Length>2)
			subinfo = fields[2];
		
		if (fields.Length>3)
			int.TryParse(fields[3], out time);
		
		if (fields.Length>4)
			int.TryParse(fields[4], out status);
	}

	public string serialize() {
		// For example, id 5 with text Hi and no subinfo gives 5|Hi||0|0, which the string
		// constructor splits back field by field.
		return id+"|"+text+"|"+subinfo+"|"+time+"|"+status;
	}
	
	private void dropVars() {
		id = 0;
		text = string.Empty;
		subinfo = string.Empty;
		time = 0;
		status = 0;
	}
}
