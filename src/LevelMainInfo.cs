// One level of the map: its number (its scene), its location (1 desert, 2 pyramid, 3 ship, 4 factory, as GlobalVariables counts them) and number there, and whether it can be played.
public class LevelMainInfo {

	public int levelNumber;
	public int locationIndex;
	public int levelIndex;
	public bool opened;

	/// <summary>
	/// With the default counts, level 11 is the first of location 2 and level 28 the first of 4.
	/// </summary>
	public LevelMainInfo(int _levelNumber) {
		levelNumber = _levelNumber;
		levelIndex = _levelNumber;
		int[] counts = locationLevelCounts();
		for (locationIndex = 1; locationIndex < counts.Length && levelIndex > counts[locationIndex - 1]; locationIndex++)
			levelIndex -= counts[locationIndex - 1];
	}

	public static int[] locationLevelCounts() {
		return new int[] { GlobalVariables.desertLevelCount, GlobalVariables.pyramidLevelCount, GlobalVariables.shipLevelCount, GlobalVariables.factoryLevelCount };
	}

	public static int firstLevel(int location) {
		int first = 1;
		for (int i = 1; i < location; i++)
			first += locationLevelCounts()[i - 1];
		return first;
	}
}
