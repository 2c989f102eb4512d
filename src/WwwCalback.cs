// WebController's callback with the server's JSON answer.
public delegate void WwwCalback(SimpleJSON.JSONNode node);
