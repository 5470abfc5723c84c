/*
 * Applies the inspector's targetFPS as Application.targetFrameRate when the object wakes.
 */
using UnityEngine;

public class AppInit : MonoBehaviour
{
    public int targetFPS = 60;

    void Awake()
    {
        Application.targetFrameRate = targetFPS;
    }
}
