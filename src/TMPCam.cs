using UnityEngine;

/// <summary>
/// Follow camera that eases toward a point 8 units ahead and 2 above the player.
/// </summary>
public class TMPCam : MonoBehaviour
{

    private Transform target;

    // Use this for initialization
    void Start()
    {
        target = Player.obj.transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        Vector3 newPos = target.position;
        newPos.x += 8f;
        newPos.y += 2f;
        // Lerping by deltaTime*3 covers about 5% of the gap per frame at 60 fps, giving a lag that
        // depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 3f);
    }
}
