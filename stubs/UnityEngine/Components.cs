/*
 * Stand-in for Unity's built-in components and assets, not the engine's own. Nothing is rendered,
 * animated over time or simulated: cameras, animations, sounds, renderers and particles keep the
 * state the game sets, and each sound started is written to the console, where the host's part can
 * hear it.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public TransparencySortMode transparencySortMode;
        public float fieldOfView = 60f;

        /// <summary>
        /// The first enabled camera on an active object (Unity picks the one tagged MainCamera).
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.s_objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c && c.enabled && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Projects a screen point, at z units in front of the camera, through its perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length;
        public bool enabled;
    }

    /// <summary>
    /// Holds a state per clip; playing one stops the others and rewinds nothing, stopping rewinds.
    /// </summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        AnimationClip m_clip;

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return m_states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (!m_states.ContainsKey(newName))
            {
                m_states[newName] = new AnimationState { name = newName, length = clip.length };
            }
        }

        public bool IsPlaying(string name)
        {
            return this[name] != null && this[name].enabled;
        }

        public bool Play()
        {
            return m_clip != null && Play(m_clip.name);
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in m_states.Values)
            {
                other.enabled = other == state;
            }
            return true;
        }

        /// <summary>
        /// Nothing is blended here, so the new clip takes over at once.
        /// </summary>
        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states.Values)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public class AudioListener : Behaviour
    {
        public AudioVelocityUpdateMode velocityUpdateMode;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Audio: " + name + " plays " + clip);
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Audio: " + name + " plays " + clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("Audio: " + clip + " plays at " + position);
        }
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;
        public Color color = Color.white;
        public Texture mainTexture;

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return m_offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Collider : Component
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>
    /// Filled by whoever reports the hit: here, the host's part.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Unity's built-in layers, then the project's own.
        /// </summary>
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PlayerRagdoll" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_layers, layerName);
        }
    }
}
