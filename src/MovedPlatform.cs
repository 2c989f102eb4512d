/*
 * Moves a platform through a list of waypoints, easing between consecutive points over a fixed
 * duration. Start picks and places the starting point, and StartMove (called directly, or through
 * turnOn with an optional delay) begins the first leg. goToNextPoint records the start time and
 * position, and Update interpolates on each frame. When a leg's time runs out, Update snaps to the
 * target and callback begins the next leg. A non-cycling platform stops when the index wraps back
 * to 0 and then sets throwHim on its Platform component, while a cycling one keeps looping.
 */
using UnityEngine;
using System.Collections;

public class MovedPlatform : MonoBehaviour 
{
	public Transform platform;
    public Transform[] points;
    public string[] clipsName;
    public SoundObject soundObject;
    public float duration = 0;
    public bool isCycle = false;
    public Ani.Easing easing;
    public Ani.Easing easing2;

    public ParticleSystem particles;
    public QualityObjects qualityParticles;

    public int fromIndex = -1;

    public bool PlayOnStart;
    public bool placeOnStart = true;
    public bool randomFromEnd = false;
    public float cameraShake = 0;
    public Button button;

    public float delay = 0;

    /// <summary>
    /// Set far in the past so that, before the first leg, Time.time is never inside startTime +
    /// duration for any duration under 1000 seconds, and Update does nothing.
    /// </summary>
    float startTime = -1000;

    string easingName = "";
    string easingName2 = "";

    public void StartMove()
    {
        // Easing enums are stored as names because Update looks them up with Ani.easingByString;
        // odd target indices use easing and even ones use easing2.
        easingName = easing.ToString();
        easingName2 = easing2.ToString();
        if (points.Length > 0)
        {
            goToNextPoint();
        }

        if(particles != null)
        {
            particles.Play();
        }

        if (qualityParticles != null)
        {
            qualityParticles.runParticles();
        }
    }

    Vector3 defPos;
    void Start() 
    {
        // With no waypoints or no platform, the component disables itself so Update never runs.
        if (points.Length == 0 || platform == null)
        {
            enabled = false;
        }
        
        if(button != null)
        {
            button.setControlObj(transform, false);
        }

        // Detaches when no platform is set.
        if (platform == null)
        {
            transform.parent = null;
        }
        else
        {
            platformScr = platform.GetComponent<Platform>();
        }

        int index = 0;
        if (fromIndex >= 0)
        {
            index = fromIndex;
        }
        else if (randomFromEnd)
        {
            // Range with integer bounds excludes the upper bound, so rnd is 0 or 1 and the last
            // point is picked half the time.
            int rnd = UnityEngine.Random.Range(0,2);
            if(rnd > 0)
            {
                index = points.Length - 1;
            }
        }
        // alreadyMoved is true if a leg began before Start ran, and in that case the platform is
        // not pulled back to its start point.
        if (enabled && placeOnStart && !alreadyMoved)
        {
            placeIntoStart(index);
        }
        
        if(PlayOnStart)
        {
            StartMove();
        }
	}

    void turnOn()
    {
        if(delay > 0)
        {
            StartCoroutine("startMoveDelay");
        }
        else
        {
            StartMove();
        }
    }

    IEnumerator startMoveDelay()
    {
        yield return new WaitForSeconds(delay);
        StartMove();
    }

    void turnOff()
    {
    }

    int index = 0;

    void placeIntoStart(int _startIndex)
    {
        if(points[_startIndex] == null)
        {
            enabled = false;
            return;
        }
        index = _startIndex;
        platform.position = points[index].position;
    }

    void incrementIndex()
    {
        // Wraps around: with 4 points, index 3 becomes 0.
        index = (index + 1) % points.Length;
    }

    bool started = false;
    void callback()
    {
        if(cameraShake > 0)
        {
            Camera2D.stopShakeStatic();
        }
        started = false;
        goToNextPoint();
    }
    
    Ani anim;
    void Update()
    {
        if (Time.time <= startTime + duration)
        {
            float elapsed = Time.time - startTime;
            // Eased progress runs from 0 to 1. For example, with duration 2 and elapsed 0.5 the
            // curve is sampled a quarter of the way through the leg, and the result blends from
            // defPos toward the target.
            float delta = Ani.easingByString(index % 2 > 0 ? easingName : easingName2, elapsed, 0, 1, duration);
            platform.position = Vector3.Lerp(defPos, points[index].position, delta);
        }
        else if (started)
        {
            // Once the time is up, the platform snaps exactly onto the target so no gap is left,
            // and then the next leg starts.
            platform.position = points[index].position;
            callback();
        }
    }

    void goToNextPoint()
    {
        if (clipsName.Length > 0)
        {
            // The clip is chosen by the index of the point being left, before it is incremented,
            // so clipsName is read with waypoint indices.
            soundObject.playAudioByName(clipsName[index]);
        }
        incrementIndex();
        if (platform != null)
        {
            // Equivalent to index != 0 || isCycle: wrapping back to point 0 ends the run unless
            // the platform cycles.
            if (index != 0 || index == 0 && isCycle)
            {

                if (cameraShake > 0)
                {
                    // cameraShake is divided by 100 (50 gives 0.5); callback stops the shake when
                    // the leg ends.
                    Camera2D.startShakeStatic(cameraShake / 100);
                }

                if (points[index] == null)
                {
                    enabled = false;
                    return;
                }

                if(Interface.obj == null)
                {
                    started = true;
                    startTime = Time.time;
                    defPos = platform.position;
                }
                else if (!Interface.obj.started && CheckpointInstantController.obj.active && !isCycle)
                {
                    platform.position = points[index].position;
                    callback();
                }
                else
                {
                    started = true;
                    startTime = Time.time;
                    defPos = platform.position;
                }
                alreadyMoved = true;
                return;
            }
        }
        if(platformScr != null)
        {
            // Reached only when no leg was started, for example after wrapping to 0 without
            // isCycle.
            if(index == 0 && !platformScr.throwHim)
            {
                platformScr.throwHim = true;
            }
        }
    }

    Platform platformScr;
    bool alreadyMoved = false;
}
