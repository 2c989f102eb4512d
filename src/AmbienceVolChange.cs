/*
 * Changes the ambience channel volume when the player enters this trigger, or the main camera if
 * ambientWithCamera is set. If changeOnExit is set, leaving the trigger returns the volume to the
 * channel default. When restoring from a checkpoint, the volume is set at once, and only if the
 * tracked transform lies inside this collider's bounds. Otherwise the volume fades over
 * durationIn.
 */
using UnityEngine;

public class AmbienceVolChange : ObjActivator {
    public float volume = 1f;
    public float durationIn;
    public float durationOut;
    public bool changeOnExit = true;
    public bool ambientWithCamera = false;

    private bool done = false;

    void OnTriggerEnter(Collider other)
    {
        string tagEn = ambientWithCamera ? "MainCamera" : "Player";

        if (other.tag == tagEn)
        {
            turnOn();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (changeOnExit)
        {
            string tagEx = ambientWithCamera ? "MainCamera" : "Player";
            if (other.tag == tagEx)
                turnOff();
        }
    }

    void turnOn()
    {
        TurnOn();
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        // A checkpoint restore comes with no enter event, so the position is tested against the
        // bounds and the volume is applied with zero duration.
        if (fromCheckpoint)
        {
            Transform player;

            if (ambientWithCamera)
                player = Camera2D.obj.transform;
            else
                player = Player.obj.transform;

            if (player == null)
                return;

            if (collider.bounds.Contains(player.position))
                SoundManager.obj.setChannelVolumeSmooth(ChannelType.Ambience, volume, 0);
        }
        else
            SoundManager.obj.setChannelVolumeSmooth(ChannelType.Ambience, volume, durationIn);
    }

    void turnOff()
    {
        // Fades back to the channel's default volume over durationOut.
        SoundManager.obj.setDefChannelVolumeSmooth(ChannelType.Ambience, durationOut);
    }
}
