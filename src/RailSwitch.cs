/*
 * Hands a player train entering this trigger over to one of three splines, picked by the vertical
 * axis of the train's input; the train drops its current path before it catches the new one.
 */
using UnityEngine;

public class RailSwitch : MonoBehaviour {

    public Spline upPath;
    public Spline middlePath;
    public Spline downPath;

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            NewTrain nt = other.GetComponent<NewTrain>();
            if (nt == null) { return; }
            switchPath(nt);
        }
    }

    void switchPath(NewTrain train) {
        Vector2 axis = train.getAxis();
        Spline spl = null;

        // Vertical input strictly between -0.5 and 0.5 picks the middle path, and 0.8 picks the up
        // path; exactly 0.5 or -0.5 matches no branch, so the train keeps its path.
        if (axis.y < 0.5f && axis.y > -0.5) {
            spl = middlePath;
        } else if (axis.y > 0.5f) {
            spl = upPath;
        } else if (axis.y < -0.5f) {
            spl = downPath;
        }

        if (spl != null) {
            train.throwPath();
            train.catchThisPath(spl);
        }
    }


}
