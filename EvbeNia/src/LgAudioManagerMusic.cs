/*
 * Holds music settings that the audio manager reads at scene load; Awake turns off its updates.
 */
using UnityEngine;

public class LgAudioManagerMusic : MonoBehaviour
{
    public AudioClip thisClip;
    public bool Loop;
    public float[] WrapPoints;
    public float Volume = 1.0f;
    public float FadeOutLength = 0.1f;
    public float Pitch = 1.0f;

    void Awake()
    {
        enabled = false;
    }
}
