// The localised label beside a UI Text: shows stringStart + the text of its key (or a literal text) + stringEnd, or the level title when locationIndex and levelIndex are set.
using UnityEngine;
using UnityEngine.UI;

public class LanguageString : MonoBehaviour {

	public string key = "";
	public bool translate = true;
	public string stringStart = "";
	public string stringEnd = "";
	public int locationIndex;
	public int levelIndex;

	int shownLocation, shownLevel;

	/// <summary>
	/// A label with no key and no level keeps the text its Text has.
	/// </summary>
	void Start() {
		if (key.Length > 0 || levelIndex > 0)
			refreshText();
	}

	// Level titles are set by field (LevelEnd, PopupSnapshot), so a change shows at the end of the frame.
	void LateUpdate() {
		if (shownLocation != locationIndex || shownLevel != levelIndex)
			refreshText();
	}

	/// <summary>
	/// With localized, text is a key of the language file; otherwise it is shown as it is.
	/// </summary>
	public void setText(string text, bool localized = true) {
		key = text;
		translate = localized;
		refreshText();
	}

	public string getText() {
		string text = key;
		if (locationIndex > 0 && levelIndex > 0)
			text = LanguageManager.getLanguageManager().getLangString("level_" + locationIndex + "_" + levelIndex);
		else if (translate && key.Length > 0)
			text = LanguageManager.getLanguageManager().getLangString(key);
		return stringStart + text + stringEnd;
	}

	public void refreshText() {
		shownLocation = locationIndex;
		shownLevel = levelIndex;
		GetComponent<Text>().text = getText();
	}
}
