using UnityEngine;

/// <summary>
/// Settings object found by the scene scan and looked up by its lowercased GameObject name; the
/// component itself does nothing at runtime.
/// </summary>
public class LgAudioManagerSfx : MonoBehaviour 
{
    public AudioClip thisClip;
    public int Priority = 0;

    public bool Loop;
    /// <summary>
    /// 0 means default to 90% of the clip length.
    /// </summary>
    public float AudioCutoff = 0.0f; //the time after which the sound's priority drops (used when there is no discernible audio remaining)

    public float Volume = 1.0f;
    public float VolumeRandom = 0.1f;

    public float FadeOutLength = 0.1f;
    public float Pitch = 1.0f;
    public float PitchRandom = 0.1f;

    void Awake()
    {
        enabled = false;
    }
}
