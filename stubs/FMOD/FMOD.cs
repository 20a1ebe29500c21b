// Stand-in for FMOD Studio (FMOD, FMOD.Studio, FMODUnity): event instances keep their state, parameters and volumes; no sound.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public class EventInstance
    {
        public readonly string path;
        public bool started;
        public ATTRIBUTES_3D attributes;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public EventInstance(string path) { this.path = path; }
        public RESULT start() { started = true; return RESULT.OK; }
        public RESULT stop(STOP_MODE mode) { started = false; return RESULT.OK; }
        public RESULT release() { return RESULT.OK; }
        public RESULT setParameterValue(string name, float value) { parameters[name] = value; return RESULT.OK; }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { this.attributes = attributes; return RESULT.OK; }
    }

    public class Bus
    {
        public float volume = 1f;
        public RESULT setVolume(float volume) { this.volume = volume; return RESULT.OK; }
    }

    public class VCA
    {
        public float volume = 1f;
        public RESULT setVolume(float volume) { this.volume = volume; return RESULT.OK; }
    }
}

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        public static readonly Dictionary<string, FMOD.Studio.Bus> buses = new Dictionary<string, FMOD.Studio.Bus>();
        public static readonly Dictionary<string, FMOD.Studio.VCA> vcas = new Dictionary<string, FMOD.Studio.VCA>();

        public static FMOD.Studio.EventInstance CreateInstance(string path) { return new FMOD.Studio.EventInstance(path); }

        /// <summary>
        /// Any path gives a bus here, made once and then reused; FMODUnity's GetBus throws
        /// BusNotFoundException when no loaded bank has that path.
        /// </summary>
        public static FMOD.Studio.Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out var bus)) buses[path] = bus = new FMOD.Studio.Bus();
            return bus;
        }

        public static FMOD.Studio.VCA GetVCA(string path)
        {
            if (!vcas.TryGetValue(path, out var vca)) vcas[path] = vca = new FMOD.Studio.VCA();
            return vca;
        }

        /// <summary>
        /// The body is empty here; FMODUnity's PlayOneShot creates an instance at the position,
        /// starts it and releases it.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default(Vector3)) { }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position) { return new FMOD.ATTRIBUTES_3D { position = position }; }
    }
}
