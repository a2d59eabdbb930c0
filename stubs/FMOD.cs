// Stand-in for FMOD Studio's Unity integration (FMODUnity, FMOD.Studio): plays nothing. It writes
// each event that it is asked to play to the console and keeps each global parameter that it is
// given, to be read back. Written here, not FMOD's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// One-shot events and the Studio system.
    /// </summary>
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System();

        public static void PlayOneShot(string path)
        {
            Console.WriteLine("FMOD plays " + path);
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            Console.WriteLine($"FMOD plays {path} on {gameObject.name}");
        }
    }
}

namespace FMOD.Studio
{
    public struct EventInstance
    {
    }

    /// <summary>
    /// Keeps the global parameters.
    /// </summary>
    public class System
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public void setParameterByName(string name, float value)
        {
            _parameters[name] = value;
        }

        public void getParameterByName(string name, out float value)
        {
            _parameters.TryGetValue(name, out value);
        }
    }
}
