/*
 * Holds static flags, shared between scripts such as TeachJump, that tell which tutorial is
 * running.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

    public static AnimatedIcon tooltip = null;
    
    public static bool inStoreTutor;
    public static bool inSkinTutor;
    public static bool inSwimTutor;
    public static bool inAchievTutor;

    public static bool inTeachProcess;
    public static bool inBonusTeachProcess;
    public static bool inBonusBtnTeachProcess;

    /// <summary>
    /// Only the store, achievement and skin tutorials count as menu tutorials; the swim tutorial
    /// does not.
    /// </summary>
    public static bool isInMenuTutor()
    {
        if (inStoreTutor || inAchievTutor || inSkinTutor)
            return true;
        return false;
    }
}
