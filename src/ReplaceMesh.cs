/*
 * Logs the shared mesh name and the instance mesh name of obj's MeshFilter at start.
 */
using UnityEngine;

public class ReplaceMesh : MonoBehaviour {

    public Transform obj;

    void Start () {
        MeshFilter mf = obj.GetComponent<MeshFilter>();

        Debug.Log(mf.sharedMesh.name);
        Debug.Log(mf.mesh.name);
    }

    void Update() {

    }

}
