/*
 * Fires a sequence of spike pairs in a coroutine: after each pair's delay it sends message to
 * either the bottom or the top object, chosen at random.
 */
using UnityEngine;
using System.Collections;

public class RandomSpikes : TagTrigger
{
    public bool once;
    public TransformPair[] spikesPair;
    private bool done;
    public string message = "turnOn";

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(transform);
        }
    }

    public override void run(Transform destructor)
    {
        StartCoroutine("spikesCoroutine");
    }

    private IEnumerator spikesCoroutine()
    {
        // Bottom is never picked twice in a row: if pair one goes bottom, pair two is forced top
        // whatever the roll, and bottom becomes possible again after that.
        bool canActivateBottom = true;
        if (!done)
        {
            // Set before the delays so a trigger during the sequence cannot run it again.
            if (once)
            {
                done = true;
            }

            foreach (TransformPair pair in spikesPair)
            {
                yield return new WaitForSeconds(pair.delayBeforeActivation);
                // Range with integer bounds excludes the upper one, so rand is 0 or 1 with an even
                // chance.
                int rand = UnityEngine.Random.Range(0, 2);
                Transform obj;
                if (rand < 1 && canActivateBottom)
                {
                    obj = pair.objBottom;
                    canActivateBottom = false;
                }
                else
                {
                    obj = pair.objTop;
                    canActivateBottom = true;
                }

                obj.SendMessage(message);
            }
        }

    }
}

[System.Serializable]
public class TransformPair
{
    public Transform objTop;
    public Transform objBottom;
    public float delayBeforeActivation = 0.1f;
}
