// The player's saved stats: DB saves and loads each public field under its name.
public class PlayerInfo : DBPropertyObj
{
	/// <summary>
	/// Player counters the scene's DB keeps; LevelLoader saves them before each scene load.
	/// </summary>
	public string name = "";
	public float totalGameplay;
	public int totalScore;
	/// <summary>
	/// ArtefactUI adds a crystal reward to both this and currentCrystalsCount in one step.
	/// </summary>
	public int crystalsCount;
	public int currentCrystalsCount;
	public int buttonsCount;
	public int secretsFind;
	public int jumpCount;
	public int ropeThrowCount;
	public int checkpointUsed;
	public int slowMoUsed;
	/// <summary>
	/// The map opens every level up to this plus one, so 10 opens level 11, the pyramid's first
	/// with the default counts.
	/// </summary>
	public int levelCompleted;
	public int levelPerfectCompleted;
	public int desertPassed;
	public int perfectDesertPassed;
	public int pyramidPassed;
	public int perfectPyramidPassed;
	public int shipPassed;
	public int perfectShipPassed;
	public int factoryPassed;
	public int perfectFactoryPassed;
	public int gameCompleted;
	public int perfectGameCompleted;
	public int dieCount;
	public int fallDieCount;
	public int bombDieCount;
	public int burnDieCount;
	public int electricDieCount;
	public int pierceDieCount;
	public int poisonDieCount;
	public int eatedDieCount;
}
