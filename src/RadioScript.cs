/*
 * Stores the radio's volume and frequency, each clamped to 0..1, and writes each one to a global
 * FMOD Studio parameter whenever it is set.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class RadioScript : MonoBehaviour
{
    private float _currentFrequency;
    private EventInstance RadioEvent;

    public float Volume
    {
        get => _volume;
        set
        {
            _volume = Mathf.Clamp(value, 0,1);
            // The getter returns the value already clamped, so the parameter always receives 0..1.
            RuntimeManager.StudioSystem.setParameterByName("radioVolume", Volume);
        }
    }

    public int channels = 6;

    public float CurrentFrequency
    {
        get => _currentFrequency;
        set
        {
            _currentFrequency = Mathf.Clamp(value, 0, 1);
            // With 6 channels, 0 maps to channel 0 and 1 maps to channel 5.
            RuntimeManager.StudioSystem.setParameterByName("radioChannelParameter", _currentFrequency * (channels - 1));
        }
    }

    /// <summary>
    /// 0.7 is only the stored start value; nothing reaches FMOD until Volume is first set, for
    /// example by VolumeKnob.Awake.
    /// </summary>
    private float _volume = 0.7f;
}
