/*
 * Turns the player when the player enters this trigger or collides with it, based on mode. The
 * static setPlayerDirection applies a mode to the player from Player.obj without any trigger and
 * can pass the instant flag.
 */
using UnityEngine;

public class ReverceTrig : MonoBehaviour {

    public ReverceMode mode;
    public bool forceRotate = false;

    private Player player;

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            player = other.GetComponent<Player>();
            actionProc();
        }
    }

    void actionProc() {

        // Modes are matched by their enum member names, so any other name does nothing.
        string modeName = mode.ToString();

        if (modeName == "Toggle") {
            player.turnToggle();
        } else if (modeName == "Forward") {
            player.turnForward();
        } else if (modeName == "Backward") {
            player.turnBack();
        }
    }

    /// <summary>
    /// Leaving only refreshes the cached player reference and does not turn the player.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            player = other.GetComponent<Player>();
        }
    }

    void OnCollisionEnter(Collision other) {
        if (other.collider.tag == "Player") {
            player = other.transform.GetComponent<Player>();
            actionProc();
        }
    }

    /// <summary>
    /// Each branch matches the instance path, but it goes through Player.obj rather than a
    /// collider, so it works from any caller.
    /// </summary>
    public static void setPlayerDirection(ReverceMode _mode, bool instant = false) {
        Player player = Player.obj;
        string modeName = _mode.ToString();

        if (modeName == "Toggle") {
            player.turnToggle(instant);
        } else if (modeName == "Forward") {
            player.turnForward(instant);
        } else if (modeName == "Backward") {
            player.turnBack(instant);
        }
    }

}
