// Stands in for Unity's engine components that keep state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Runtime state: a copy made by Instantiate starts with its own, empty.
        [field: NonSerialized] public HashSet<int> StandInTriggers { get; } = new HashSet<int>();
        public int StandInState { get; private set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(int id) { StandInTriggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { StandInTriggers.Remove(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void SetBool(int id, bool value) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(int id, float value) { }
        public void Play(int stateNameHash) { StandInState = stateNameHash; }
        public void Play(string stateName) { Play(StringToHash(stateName)); }
    }

    public class AudioSource : Behaviour
    {
        float end = -1;
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        // A sound counts as playing for one second of game time after Play.
        public bool isPlaying => Time.time < end;
        public void Play() { end = Time.time + 1; }
        public void Stop() { end = -1; }
    }

    public class ParticleSystem : Component
    {
        float end = -1;
        // An effect counts as playing for one second of game time after Play.
        public bool isPlaying => Time.time < end;
        public void Play() { end = Time.time + 1; }
        public void Stop() { end = -1; }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ??= new Material(); set => mat = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        // The enabled camera named "Main Camera" (as Unity's MainCamera tag), else the first enabled one.
        public static Camera main
        {
            get
            {
                var all = Engine.ActiveComponents<Camera>().Where(c => c.enabled).ToList();
                return all.FirstOrDefault(c => c.name == "Main Camera") ?? all.FirstOrDefault();
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        // Without keys from an asset, the curve runs straight from (0, 0) to (1, 1).
        public Keyframe[] keys = { new Keyframe(0, 0), new Keyframe(1, 1) };

        // Linear between keys; held flat before the first and after the last.
        public float Evaluate(float t)
        {
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }
}
