/*
 * Shows the listed objects one after another: each is activated, kept on for its own delay, then
 * deactivated. This repeats for playTimes rounds, and the last object can be left on at the end.
 */
using UnityEngine;
using System.Collections;

public class SwitchObjCycle : MonoBehaviour
{
    public bool activateLast;
    private bool activate = false;
    public ObjectsInCycle[] objInCycle;
    public int playTimes = 1;
    private int round = 1;

    /// <summary>
    /// Private, so it is reached by name, for example through SendMessage; a playTimes of zero or
    /// less starts nothing.
    /// </summary>
    private void turnOn()
    {
        if (playTimes > 0)
        {
            StartCoroutine("waitSeconds");
        }
    }

    private IEnumerator waitSeconds()
    {
        // round starts at 1 and is never reset, so the cycle can run only once per component
        // lifetime; a second turnOn does nothing.
        while (round <= playTimes)
        {
            round++;

            for (int i = 0; i < objInCycle.Length; i++)
            {
                // Null entries are skipped without waiting.
                if (objInCycle[i].obj != null)
                {
                    objInCycle[i].obj.SetActive(activate = true);
                    yield return new WaitForSeconds(objInCycle[i].delay);
                    objInCycle[i].obj.SetActive(activate = false);
                }
            }
        }

        if (activateLast)
        {
            objInCycle[objInCycle.Length - 1].obj.SetActive(activate = true);
        }
    }
}

[System.Serializable]
public class ObjectsInCycle
{
    public GameObject obj;
    public float delay;
}
