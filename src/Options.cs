/*
 * Keeps the master volume in PlayerPrefs under "volume". Start loads it, defaulting to 1 if
 * nothing is saved, into both the slider and AudioListener. ChangeVolume, which the slider can
 * call, applies and saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
    [SerializeField] private Slider volumeSlider;

    private const string VolumeKey = "volume";
    private const float DefaultVolume = 1f;

    private void Start()
    {
        LoadVolume();
    }

    public void ChangeVolume()
    {
        AudioListener.volume = volumeSlider.value;

        SaveVolume(volumeSlider.value);

        Debug.Log("Volume changed to: " + volumeSlider.value);
    }

    private void LoadVolume()
    {
        float loadedVolume = PlayerPrefs.GetFloat(VolumeKey, DefaultVolume);
        volumeSlider.value = loadedVolume;
        AudioListener.volume = loadedVolume;
    }

    private void SaveVolume(float volume)
    {
        PlayerPrefs.SetFloat(VolumeKey, volume);
    }
}
