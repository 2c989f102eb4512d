/*
 * Clicking this object loads the scene with build index levelIndex.
 */
using UnityEngine;

public class TempLevel : MonoBehaviour
{
    public int levelIndex;

    void OnMouseDown()
    {
        Application.LoadLevel(levelIndex);
    }
}
