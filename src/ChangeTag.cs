/*
 * Retags each listed object with its paired string when triggered; entries with no object or an
 * empty string are skipped.
 */
using UnityEngine;

public class ChangeTag : TagTrigger
{
    public ObjectWithString[] objects;

    public override void run(Transform destructor)
    {
        foreach (ObjectWithString info in objects)
        {
            if (info.obj != null && info.newString.Length > 0)
            {                
                info.obj.tag = info.newString;
            }
        }
    }
}

[System.Serializable]
public class ObjectWithString
{
    public Transform obj;
    public string newString;
}
