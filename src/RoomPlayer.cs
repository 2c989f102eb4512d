/*
 * Drives the room's player character and the book it holds as a pair, setting the same animator
 * parameters on both so their animations stay in step. takeBonus stores a bonus name and starts
 * the "Take" animation, and takeTime later shows the object for that stored name, so takeBonus has
 * to run first. The clothing methods pass each call straight to the PlayerClothController.
 */
using UnityEngine;

public class RoomPlayer : MonoBehaviour
{
	public static RoomPlayer iAm;
	public Animator			anim;
	public PlayerClothController clothController;
	public Animator		playerBook;

	public GameObject[] bonusesObj;

	private string 			curBonus 	= string.Empty;
	private int 			randAnim 	= 2;

	public Transform 	curPoint;

	void	Awake()
	{
		// Integer Random.Range leaves out its upper bound, so randAnim is 1 or 2. Both animators
		// get the same value.
		randAnim = Random.Range(1, 3);
		if (randAnim >= 3)
			randAnim = 2;
		anim.SetInteger("Index", randAnim);
		playerBook.SetInteger("Index", randAnim);
	}

	public	void goToCenter()
	{
		anim.SetBool("GoToCenter", true);
		playerBook.SetBool("GoToCenter", true);
	}

	public	void backToAnimation()
	{
		anim.SetBool("GoToCenter", false);
		playerBook.SetBool("GoToCenter", false);
	}

	public void takeBonus(string _bonusName)
	{
		curBonus = _bonusName;
		anim.SetBool("Take", true);
	}

	public void putBonus()
	{
		anim.SetBool("Take", false);
	}

	public void takeTime()
	{
		// Hiding everything first keeps at most one bonus object active. A name other than the
		// three listed leaves all of them hidden. bonusesObj needs at least three entries.
		disableBonusesObj();
		if (curBonus == "Life")
			bonusesObj[0].SetActive(true);
		if (curBonus == "SlowMo")
			bonusesObj[1].SetActive(true);
		if (curBonus == "Checkpoint")
			bonusesObj[2].SetActive(true);
	}

	public void putTime()
	{
		disableBonusesObj();
	}

	void disableBonusesObj()
	{
		foreach (GameObject bonusObj in bonusesObj)
			bonusObj.SetActive(false);
	}

	public GameObject wearThisCloth(string clothName)
	{
		return clothController.wearThisCloth(clothName);
	}

	public GameObject instanceClothPart(string clothName)
	{
		return clothController.instanceClothPart(clothName);
	}

	public GameObject wearThisCloth(GameObject _part)
	{
		return clothController.wearThisCloth(_part);
	}

	public void saveSkin()
	{
		clothController.saveSkin();
	}

	public void dropClothParts()
	{
		clothController.dropClothParts();
	}

	public void makeDefClothParts()
	{
		clothController.makeDefClothParts();
	}

	public static RoomPlayer obj
	{
		get
		{
			// The first access searches the scene for the object tagged "Player". Later calls
			// return the cached component.
			if (iAm == null)
				iAm = GameObject.FindGameObjectWithTag("Player").GetComponent<RoomPlayer>();
			return iAm;
		}
	}
}
