using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD bonus slot (Interface.bonusPlace[i]), added by the BonusType name: it shows its picture,
/// runs once when activated and then leaves the slot. Only one bonus runs at a time.
/// </summary>
public class Bonus : MonoBehaviour
{
	public Image ico;

	public static bool bonusInProcess; // a bonus was activated and has not finished
	public static bool inLifeProcess; // a resurrection is running
	public static bool inSlowMoProcess; // a slow motion is running
	public static bool isBonusInProcess { get { return bonusInProcess || inLifeProcess || inSlowMoProcess; } }

	protected GameObject source; // what activated it: for Life, the trap that killed the player
	private bool running;

	void Start()
	{
		ico = GetComponentInChildren<Image>();
		setPicture();
	}

	// The picture is Resources "Bonuses/<class name>"; a Life made for an ad resurrection has no slot.
	protected virtual void setPicture()
	{
		if (ico == null) return;
		ico.sprite = Resources.Load<Sprite>("Bonuses/" + GetType().Name);
		show();
	}

	protected virtual void runBonus()
	{
	}

	public void show()
	{
		ico.enabled = true;
	}

	public void activate(GameObject obj)
	{
		source = obj;
		running = true;
		bonusInProcess = true;
		runBonus();
	}

	/// <summary>
	/// Leaves the slot; spent (true) first tells Interface how many bonuses are left, while this
	/// one is still counted.
	/// </summary>
	public void destroy(bool spent)
	{
		running = false;
		if (spent) Interface.obj.checkIfHasBonus();
		gameObject.SetActive(false);
		Destroy(this);
	}

	public static void resetBonusProcessing()
	{
		bonusInProcess = false;
	}

	// A level reload in the middle of a bonus would leave the static flags set for the next level.
	void OnDestroy()
	{
		if (!running) return;
		bonusInProcess = false;
		inLifeProcess = false;
		inSlowMoProcess = false;
	}
}
