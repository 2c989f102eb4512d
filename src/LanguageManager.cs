// The strings of the current language (GlobalVariables.language) by key, read from Resources/Lang/<language>.txt, one "key=value" a line.
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager {

	static LanguageManager iAm;

	LanguageTypes language;
	Dictionary<string, string> strings = new Dictionary<string, string>();

	LanguageManager(LanguageTypes _language) {
		language = _language;
		TextAsset file = Resources.Load<TextAsset>("Lang/" + language);
		foreach (string line in file.text.Split('\n')) {
			int eq = line.IndexOf('=');
			// "\n" in a value stands for a line break.
			if (eq > 0)
				strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Read again when GlobalVariables.language changes.
	/// </summary>
	public static LanguageManager getLanguageManager() {
		if (iAm == null || iAm.language != GlobalVariables.language)
			iAm = new LanguageManager(GlobalVariables.language);
		return iAm;
	}

	/// <summary>
	/// A missing key is reported and shows as the key itself.
	/// </summary>
	public string getLangString(string key) {
		string value;
		if (strings.TryGetValue(key, out value))
			return value;
		Debug.Log("No " + language + " string for key " + key);
		return key;
	}
}
