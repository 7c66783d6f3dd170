// Stand-in for Unity: animation, sound and textures as placeholders with names and lengths; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A placeholder clip: a name and a length in seconds.</summary>
    public class AnimationClip : Object
    {
        public float length { get; }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        AnimationClip state, next;

        /// <summary>The states, as placeholder clips the scene gives; the first is the default.</summary>
        public AnimationClip[] clips { get; set; } = new AnimationClip[0];
        public bool fireEvents { get; set; } = true;
        public string lastTrigger { get; private set; }

        /// <summary>FNV-1a of the name: the same in every run.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            names[(int)hash] = name;
            return (int)hash;
        }

        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetTrigger(int id) { parameters[id] = true; lastTrigger = names[id]; }
        public void ResetTrigger(int id) => parameters[id] = false;

        /// <summary>The state named by the hash becomes current at the next Update.</summary>
        public void Play(int stateNameHash) => next = clips.FirstOrDefault(c => StringToHash(c.name) == stateNameHash);

        public void Update(float deltaTime)
        {
            state = next ?? State;
            next = null;
        }

        AnimationClip State => state ??= clips.FirstOrDefault();

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = State?.length ?? 0 };
    }

    /// <summary>A placeholder clip: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        float level = 1;
        double playedAt = double.NegativeInfinity;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public float volume
        {
            get => level;
            set
            {
                float v = Mathf.Clamp(value, 0, 1);
                if (v != level) Engine.Print($"volume {name} {v:0.00}");
                level = v;
            }
        }

        public bool isPlaying => clip != null && (loop ? playedAt > double.NegativeInfinity : Time.timeAsDouble < playedAt + clip.length);

        public void Play()
        {
            playedAt = Time.timeAsDouble;
            Engine.Print($"sound {clip?.name} ({name})");
        }
    }

    public class Texture : Object { }

    /// <summary>A blank placeholder texture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer { }
}
