/*
 * Rotates rotObj (rotateThis or this object) from its current rotation to a target, eased over
 * duration. run captures the start rotation, the target rotation and the start time. Update then
 * interpolates until duration elapses, snaps to the target and calls callback, which may restart
 * the rotation through loop. Checkpoint restores skip the animation. In the main menu the two
 * recorder tapes also get colliders and form a click sequence that turns on
 * GlobalVariables.useCheats.
 */
using UnityEngine;
using System.Collections;

public class RotateObject : TagTrigger
{
    public Transform objectWithNewAngle, rotateThis;
    public Vector3 newAngle;
    public float duration = 1f;
    public Ani.Easing easing;
    public bool playOnStart;
    public bool loop;
    public bool reverce;
    private bool started;
    public float cameraShake;
    public ParticleSystem particles;
    private Quaternion defRot, newRot;

    Transform rotObj;
    /// <summary>
    /// Far in the past, so Update's interpolation branch stays idle until run sets a real start
    /// time.
    /// </summary>
    private float startTime = -1000;
    private string easingName = string.Empty;

    void Start()
    {
        if (rotateThis != null)
        {
            rotObj = rotateThis;
        }
        else
        {
            rotObj = transform;
        }

        easingName = easing.ToString();

        if (button != null)
        {
            button.setControlObj(transform);
        }

        if (playOnStart)
        {
            run(rotObj);
        }

        if (Application.loadedLevel == 0)
        {
            if (transform.name == "MenuRoom_RecorderTapeL" || transform.name == "MenuRoom_RecorderTapeR")
            {
                gameObject.AddComponent<BoxCollider>();
            }
        }
    }

    /// <summary>
    /// Static, so both tape objects share one sequence: clicking the L tape opens a 3 second
    /// window, each R tape click counts, and clicking L again with exactly six counts enables
    /// cheats.
    /// </summary>
    private static bool collectCheat = false;
    private static int collectCheatCount = 0;

    protected void OnMouseDown()
    {
        if (transform.name == "MenuRoom_RecorderTapeL")
        {
            if (!collectCheat)
            {
                collectCheat = true;
                StartCoroutine("disableCheatCount");
            }
            else
            {
                if (collectCheatCount == 6)
                {
                    GlobalVariables.useCheats = true;
                    SoundManager.obj.playAudio("popup");
                }
                else
                {
                    // A second L click with any other count resets the sequence and its timer.
                    StopCoroutine("disableCheatCount");
                    collectCheatCount = 0;
                    collectCheat = false;
                }
            }
        }

        if (transform.name == "MenuRoom_RecorderTapeR" && collectCheat)
        {
            collectCheatCount++;
            Debug.Log("COLLECT CHEAT COUNT = " + collectCheatCount);
        }
    }

    private IEnumerator disableCheatCount()
    {
        yield return new WaitForSeconds(3);
        collectCheatCount = 0;
        collectCheat = false;
 
        Debug.Log("COLLECT CHEAT = FALSE");
        Debug.Log("COLLECT CHEAT COUNT = " + collectCheatCount);
    }

    void callback()
    {
        started = false;
        if (cameraShake > 0f)
        {
            Camera2D.stopShakeStatic();
        }
        if (loop)
        {
            run(rotObj);
        }
    }


    public void turnOn()
    {
        TurnOn();
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        if (fromCheckpoint)
        {
            rotObj.rotation = getNewRot();
        }
        else
        {
            run(rotObj);
        }
    }

    void Update()
    {
        if (Time.time <= startTime + duration)
        {
            float time = Time.time - startTime;
            // Asks Ani for the eased progress from 0 to 1 over duration, which Slerp uses to blend
            // defRot into newRot.
            float perc = Ani.easingByString(easingName, time, 0, 1, duration);
            rotObj.rotation = Quaternion.Slerp(defRot, newRot, perc);
        }
        else if (started)
        {
            // The last animated frame may stop short of full progress, so the target is set
            // exactly before callback runs.
            rotObj.rotation = newRot;

            callback();
        }
    }

    private Quaternion getNewRot()
    {
        Quaternion result;

        if (objectWithNewAngle != null)
        {
            result = objectWithNewAngle.rotation;
        }
        else
        {
            Quaternion addVect = Quaternion.Euler(newAngle);
            // Multiplying on the right applies newAngle in the object's local space, relative to
            // the rotation held at the moment run is called.
            result = rotObj.rotation * addVect;
        }

        return result;
    }

    public override void run(Transform destructor)
    {
        if (rotateThis != null)
        {
            rotObj = rotateThis;
        }
        else
        {
            rotObj = transform;
        }

        if (cameraShake > 0f)
        {
            Camera2D.startShakeStatic(cameraShake / 100f);
        }
        if (particles != null)
        {
            particles.Play();
        }

        startTime = Time.time;
        defRot = rotObj.rotation;
        newRot = getNewRot();
        started = true;

        // Negating newAngle after newRot is computed makes the next run turn back: with (0, 90, 0)
        // the runs alternate +90 and -90 degrees, but only when objectWithNewAngle is unset.
        if (reverce)
        {
            newAngle = newAngle * -1f;
        }
    }
}
