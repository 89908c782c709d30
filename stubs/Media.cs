// Stand-in for Unity's animation, sound, effects, navigation and UI components (UnityEngine: Animator,
// AudioSource, AudioClip, Sprite, ParticleSystem; UnityEngine.AI: NavMeshAgent; UnityEngine.UI: Button,
// Text, Image). Art and sound are named placeholders; a played sound prints a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip?.name);
        }

        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule { public float duration; }
        public MainModule main = new MainModule { duration = 1 };
    }

    /// <summary>Plays named clips. The host gives each clip the events its asset holds (method names, in
    /// order); a short time after Play they are sent to the behaviours on the Animator's object.</summary>
    public class Animator : Behaviour
    {
        internal const float EventDelay = 0.2f;
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        public string state;
        internal string[] pending;
        internal float due;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName)
        {
            // A clip that is still playing is not restarted; another clip drops its events.
            if (stateName == state && pending != null)
                return;
            state = stateName;
            events.TryGetValue(stateName, out pending);
            due = Time.time + EventDelay;
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Only switched on and off by the scripts; nothing asks it for a path.</summary>
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { public bool interactable = true; }
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public Sprite sprite; }
}
