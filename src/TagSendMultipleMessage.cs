/*
 * Sends a list of messages, each to its own object after its own delay, in place of the base
 * class's single message, while keeping the tag and facing checks. A checkpoint restore sends
 * everything at once and defers stopAudio messages to the end of the frame. A live trigger instead
 * polls the list every frame until the longest delay plus half a second has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TagSendMultipleMessage : TagSendMessage
{
    public ObjectMessageInfo[] objsInfo;
    private float maxDelay = 0f;
    private int f = 0;
    private GameObject stopSound;

    public override void send(Collider other, bool fromCheckpoint = false)
    {
        if (other.tag == tag)
        {
            if (justForward && Vector3.Angle(transform.forward, other.transform.forward) > 10)
            {
                return;
            }

            // Sent entries are set to null in both paths, so each fires at most once and later
            // sends skip it.
            if (objsInfo != null && objsInfo.Length > 0)
            {
                if (fromCheckpoint)
                {
                    List<GameObject> needToSend = new List<GameObject>();
                    for (int i = 0; i < objsInfo.Length; i++)
                    {
                        if (objsInfo[i] != null)
                        {
                            // stopAudio targets are collected here instead of messaged, and
                            // receive it at the end of the frame after the other messages have
                            // gone out, if still active.
                            if (objsInfo[i].message == "stopAudio" && objsInfo[i].obj != null && objsInfo[i].message.Length > 0)
                            {
                                needToSend.Add(objsInfo[i].obj);
                                objsInfo[i] = null;
                            }
                            else if (objsInfo[i].obj != null && objsInfo[i].message.Length > 0) // Not stop audio
                            {
                                objsInfo[i].obj.SendMessage(objsInfo[i].message);
                                objsInfo[i] = null;
                            }
                        }
                    }

                    StartCoroutine("sendStopAudio", needToSend);
                }
                else
                {
                    //Determine max deley
                    foreach (ObjectMessageInfo info in objsInfo)
                    {
                        if (info != null && info.delay > maxDelay)
                        {
                            maxDelay = info.delay;
                        }
                    }

                    // Polling window: with delays 0 and 1.2 it lasts 1.7 seconds.
                    maxDelay += 0.5f; // + 0.5 sec
                    StartCoroutine("messagesSender");
                }
            }
        }
    }

    private IEnumerator sendStopAudio(List<GameObject> needToSend)
    {
        yield return new WaitForEndOfFrame();

        foreach (GameObject obj in needToSend)
        {
            if (obj.activeInHierarchy)
            {
                obj.SendMessage("stopAudio");
            }
        }
    }

    private IEnumerator messagesSender()
    {
        float startTime = Time.time;
        // Sets the base once flag here; the checkpoint path leaves done unchanged.
        done = true;

        while (Time.time <= startTime + maxDelay)
        {
            for (int i = 0; i < objsInfo.Length; i++)
            {
                if (objsInfo[i] != null && objsInfo[i].delay <= Time.time - startTime)
                {
                    if (objsInfo[i].obj != null && objsInfo[i].message.Length > 0)
                    {
                        // An inactive target keeps its entry and is retried each frame, but is
                        // dropped silently if the window ends first.
                        if (objsInfo[i].obj.activeInHierarchy)
                        {
                            objsInfo[i].obj.SendMessage(objsInfo[i].message);
                            objsInfo[i] = null;
                        }
                    }
                }
            }
            // The wait sits after the for loop, so the whole list is checked each frame.
            yield return new WaitForEndOfFrame();
        }
    }
}

[System.Serializable]
public class ObjectMessageInfo
{
    public GameObject obj;
    public string message;
    public float delay;
}
