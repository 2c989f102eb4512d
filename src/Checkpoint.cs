using UnityEngine;

/// <summary>
/// The checkpoint bonus: places a checkpoint where the player stands. CheckpointInstantController
/// checks the place, uses up one of the stock and calls annihilate; when the player can't put a
/// checkpoint there the bonus stays in its slot.
/// </summary>
public class Checkpoint : Bonus
{
	protected override void runBonus()
	{
		CheckpointInstantController.obj.setCheckpoint(this);
	}

	public void annihilate()
	{
		destroy(true);
	}
}
