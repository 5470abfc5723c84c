/*
 * Plays an optional intro or outro clip through the object's AudioSource, skipping it when the
 * source or clip is absent.
 */
using UnityEngine;

public class Dlg : MonoBehaviour
{
    public AudioClip introSound;
    public AudioClip outroSound;

    private void Enter()
    {
        if (GetComponent<AudioSource>() != null && introSound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(introSound);
        }
    }

    private void Exit()
    {
        if (GetComponent<AudioSource>() != null && outroSound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(outroSound);
        }
    }
}
