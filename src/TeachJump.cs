/*
 * Runs a one-time jump lesson when the player reaches a trigger. run starts teachCor once per
 * instance. The coroutine raises a Tutorial flag, shows a tooltip and icon, and slows game time
 * almost to a stop. It then waits for the player's action or a 10-second unscaled timeout, and
 * afterwards restores time and clears the flag. Start switches the trigger off if its tutorial
 * type is already stored as done.
 */
using UnityEngine;
using System.Collections;

public class TeachJump : TagTrigger {

	/// <summary>
	/// Target Time.timeScale while the lesson waits for the player.
	/// </summary>
	private float						timeScale = 0.01f;
	public float						delay;
	private float						inTransitionTime = 0.35f;
    public AnimatedIcon                 icon;
    public GameObject                   disableControlBox;
    public Sprite                       iconSprite;
    public TutorialType                 tutorType;
    public bool                         teachBonus;

    public string                       tooltipString = "simpleJump";

	private bool						done;
    private bool                        inTrigger;

    void Start()
    {
        if (tutorType != TutorialType.None)
        {
            if (DB.getTutorDoneByType(tutorType))
                this.gameObject.SetActive(false);
        }
    }

	public override void run(Transform destructor)
	{
		// done stops a second trigger from starting the lesson again.
		if(!done)
		{
			done = true;
			StartCoroutine("teachCor");
		}
	}

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            inTrigger = false;
    }

	
	IEnumerator teachCor()
	{
        if (teachBonus)
            Tutorial.inBonusTeachProcess = true;
        else Tutorial.inTeachProcess = true;

        Player.obj.disableControll();
        // OnTriggerExit clears this flag, which ends the non-bonus wait early.
        inTrigger = true;

		// WaitForSeconds uses scaled time, but time is still at full speed at this point.
		if(delay > 0)
			yield return new WaitForSeconds(delay);
        
        // Show tooltip
        Interface.obj.setTooltip(tooltipString);
        if (iconSprite != null)
        {
            icon.setIcon(iconSprite);
        }
        icon.showIcon();

        var startTime = Time.unscaledTime;
        // App time scale
        while (Time.unscaledTime < startTime + inTransitionTime)
        {
            // Time.timeScale ramps linearly from 1 to 0.01 over 0.35 unscaled seconds; halfway, at
            // 0.175 s, it is about 0.505.
            var delta = (Time.unscaledTime - startTime) / inTransitionTime;
            Time.timeScale = Mathf.Lerp(1, timeScale, delta);

            yield return new WaitForEndOfFrame();
        }
        Player.obj.enableControll();

        Time.timeScale = timeScale;
        if (disableControlBox != null)
            disableControlBox.SetActive(false);

        var strartTime = Time.unscaledTime;

        Player.obj.enableControll();
        if (!teachBonus)
        {
            // Waits for a jump, a hook throw, leaving the trigger or 10 unscaled seconds. The
            // tutorial is stored as done whichever of these ends the wait.
            while (!Player.obj.isInJump() && 
                !Player.obj.getRopeHook().inThrow &&
                (Time.unscaledTime - strartTime) < 10
                && inTrigger)
                yield return new WaitForEndOfFrame();

            DB.setTutorDoneByType(tutorType);
        }
        else
        {
            // The bonus lesson waits for a bonus to start or for 10 seconds, and stores no done
            // flag.
            while (!Bonus.isBonusInProcess &&
                (Time.unscaledTime - strartTime) < 10)
                yield return new WaitForEndOfFrame();
        }

        Interface.obj.disableTooltip();
        icon.hideIcon();

		startTime = Time.time;
		Time.timeScale = 1;

        if (teachBonus)
            Tutorial.inBonusTeachProcess = false;
        else Tutorial.inTeachProcess = false;
        
	}
}
