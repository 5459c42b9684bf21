using UnityEngine;

public class VolumeAudio : MonoBehaviour
{
    private void Start()
    {
        // Applies the saved preference at start. Out-of-range values are clamped below.
        SetListenerVolume(PlayerPrefsController.GetVolumePref());
    }
    
    public void SetListenerVolume(float volume)
    {
        // Clamp value between 0.0-1.0 for audio use
        volume = Mathf.Clamp(volume, 0, 1);
        AudioListener.volume = volume;
    }

    //further documentation:
    // https://docs.unity3d.com/Manual/AudioListener.html
}
