// The menu's level list: pages of level buttons, one page at a time; a button starts its level when that level is open.
using UnityEngine;

public class LevelManager : MonoBehaviour {

	// One page: each button has a UI Button and a LanguageString (the level title) in its children.
	public GameObject[] levelBtns;

	LevelMainInfo[] levels = new LevelMainInfo[0];
	int page;

	public void setLevels(LevelMainInfo[] _levels) {
		levels = _levels;
		page = 0;
		showPage();
	}

	public void nextPage() {
		if ((page + 1) * levelBtns.Length < levels.Length) {
			page++;
			showPage();
		}
	}

	public void prevPage() {
		if (page > 0) {
			page--;
			showPage();
		}
	}

	/// <summary>
	/// Called by the level button of that place on the page.
	/// </summary>
	public void runLevel(int slot) {
		LevelMainInfo level = levels[page * levelBtns.Length + slot];
		if (level.opened) {
			Menu.btnSound();
			LevelLoader.obj.loadLevelProgress(level.levelNumber);
		}
	}

	void showPage() {
		for (int i = 0; i < levelBtns.Length; i++) {
			int n = page * levelBtns.Length + i;
			levelBtns[i].SetActive(n < levels.Length);
			if (n < levels.Length) {
				LanguageString title = levelBtns[i].GetComponentInChildren<LanguageString>();
				title.stringStart = levels[n].levelIndex + ". ";
				title.locationIndex = levels[n].locationIndex;
				title.levelIndex = levels[n].levelIndex;
				title.refreshText();
				levelBtns[i].GetComponent<UnityEngine.UI.Button>().interactable = levels[n].opened;
			}
		}
	}
}
