/*
 * Teleports the player on entry. transitionScenario freezes the player, shrinks it into
 * epicenterIn over 0.3 seconds and moves it to an out point chosen by getOutPoint. It then turns
 * the player, waits, grows it from epicenterOut to the out point over 0.1 seconds and restores
 * control.
 */
using UnityEngine;
using System.Collections;

public class Teleport : MonoBehaviour
{
    public TeleportPoint[] outPoints;
    public int outIndex;
    public bool outReverce = true, randomOut;
    public float stopDelay = 1f;
    public ParticleSystem inParticle, outParticle;
    public Transform epicenterIn;
    Transform epicenterOut;
    Player player;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            StartCoroutine("transitionScenario", other);
        }
    }

    /// <summary>
    /// Defaults to the first point; randomOut picks any point, otherwise outIndex is used when it
    /// is in range. The chosen point also replaces epicenterOut and outParticle.
    /// </summary>
    private Transform getOutPoint(TeleportPoint[] _points)
    {
        TeleportPoint point = _points[0];
        if (_points.Length > 1)
        {
            if (randomOut)
            {
                point = _points[UnityEngine.Random.Range(0, _points.Length)];
            }
            else if (outIndex < _points.Length)
            {
                point = _points[outIndex];
            }
        }

        epicenterOut = point.epiPoint;
        outParticle = point.particles;
        return point.outPoint;
    }

    private IEnumerator transitionScenario(Collider other)
    {
        Transform outPoint = getOutPoint(outPoints);

        float duration = 0.3f;
        float startTime = Time.time;

        player = other.GetComponent<Player>();
        // Kinematic and disabled, so neither physics nor the player's own Update can move it while
        // its position is driven here.
        player.rigidbody.isKinematic = true;
        player.deactivateSpring();
        player.enabled = false;
        player.stop();
        Vector3 startPos = player.transform.position;

        inParticle.Play();

        //IN TRANSACTION
        while (Time.time < startTime + duration)
        {
            // delta goes from 0 toward 1; at 0.15 seconds of 0.3 the player is at half scale,
            // halfway to epicenterIn.
            float delta = (Time.time - startTime) / duration;
            player.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, delta);
            player.transform.position = Vector3.Lerp(startPos, epicenterIn.position, delta);
            yield return new WaitForEndOfFrame();
        }

        // The jump happens while the player is shrunk close to zero scale.
        other.transform.position = outPoint.position;

        //OUT
        player = other.GetComponent<Player>();
        if (outReverce)
        {
            player.turnBack();
        }
        else
        {
            player.turnForward();
        }

        yield return new WaitForSeconds(stopDelay);

        duration = 0.1f;
        outParticle.Play();

        yield return new WaitForSeconds(0.2f);

        startTime = Time.time;
        player.disableGround();
        //OUT TRANSACTION
        while (Time.time < startTime + duration)
        {
            float delta = (Time.time - startTime) / duration;

            player.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, delta);

            player.transform.position = Vector3.Lerp(epicenterOut.position, outPoint.position, delta);
            yield return new WaitForEndOfFrame();
        }

        // The grow loop ends before delta reaches 1, so full scale is set explicitly.
        player.transform.localScale = Vector3.one;

        player.rigidbody.isKinematic = false;
        player.activateSpring();
        player.enabled = true;
        player.go();
    }
}
