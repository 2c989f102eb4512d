using UnityEngine;
using System.Collections;

/// <summary>
/// When the player enters, reveals obj and hides this trigger's mesh. After 0.2 seconds it turns
/// off the colliders of obj's direct children, optionally destroys obj after disableAfter seconds,
/// and finally deactivates this trigger object.
/// </summary>
public class SwitchObjects : MonoBehaviour
{

    public GameObject obj;
    public float disableAfter;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            obj.SetActive(true);
            MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
            mesh.enabled = false;
            StartCoroutine("disableColliders");
        }
    }

    private IEnumerator disableColliders()
    {
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            if (obj.transform.GetChild(i).collider != null)
            {
                obj.transform.GetChild(i).collider.enabled = false;
            }
        }

        if (disableAfter > 0f)
        {
            yield return new WaitForSeconds(disableAfter);
            Destroy(obj);
        }

        // Deactivating comes last, so nothing in the coroutine is cut short.
        gameObject.SetActive(false);
    }
}
