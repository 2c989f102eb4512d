/// <summary>
/// Plain snapshot of the level's button count, elapsed time and artefact flag, filled when an
/// instant checkpoint is placed.
/// </summary>
public class CheckpointInfo
{
	public int buttonsCount;
	public float time;
	public bool artefactCollected;

	public CheckpointInfo()
	{
	}
}
