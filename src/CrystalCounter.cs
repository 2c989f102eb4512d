using UnityEngine;

public class CrystalCounter : Counter 
{
	private AnimatedButton btn;

	public static CrystalCounter obj;
	/// <summary>
	/// Each new instance replaces the static reference.
	/// </summary>
	void Awake()
	{
		obj = this;
	}
	public void onTop()
	{
		btn.show();
	}
	
	public void show()
	{
		btn.show();
	}
	
	
	public void hide()
	{
		btn.hide();
	}
	
	public void buyCrystals()
	{

	}
	
	// Use this for initialization
	void Start () 
	{
		// Added to the starting zero rather than set, so the label is written even for a balance of zero.
		addDigit( DB.obj.getPlayerInfo().currentCrystalsCount );
		// btn is assigned in Start, so show, hide and onTop fail if they are called before Start.
		btn = transform.parent.GetComponent<AnimatedButton>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Polls the player's crystal balance every frame; setCount runs only when the value has
		// changed.
		if (getCount() != DB.obj.getPlayerInfo().currentCrystalsCount)
		{
			setCount( DB.obj.getPlayerInfo().currentCrystalsCount ); // обновляем счетчик
		}
	}
}
