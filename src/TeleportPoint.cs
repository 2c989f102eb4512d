/*
 * Holds one exit for Teleport: its epicenter, landing point and particles.
 */
using UnityEngine;

public class TeleportPoint : MonoBehaviour
{
    public Transform epiPoint;
    public Transform outPoint;
    public ParticleSystem particles;
}
