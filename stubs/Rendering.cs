// Stand-in for Unity's rendering, sound and animation parts (UnityEngine): plain state only,
// plus timed particle playback and animation events sent when a trigger is set.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class RenderTexture : Object
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                GameObject o = GameObject.FindGameObjectWithTag("MainCamera");
                return o == null ? null : o.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// The screen point is ignored: the ray always starts at the camera's position and points
        /// along its forward axis, while Unity's ray passes through the given pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.forward);
        }
    }

    public static class GL
    {
        public static bool invertCulling;

        public static void SetRevertBackfacing(bool revertBackFaces)
        {
            invertCulling = revertBackFaces;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        internal bool playing;

        /// <summary>
        /// Plays nothing and leaves playing unchanged, where Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool playOnAwake;
        internal bool playing;
        internal float until;

        internal override void EngineAwake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public bool isPlaying
        {
            get { return playing && Time.time < until; }
        }

        public void Play()
        {
            playing = true;
            until = Time.time + duration;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Animation events: a trigger's name and the method sent to the object when it is set.</summary>
        public Dictionary<string, string> events = new Dictionary<string, string>();
        internal List<string> triggers = new List<string>();
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (events.TryGetValue(name, out string method))
            {
                gameObject.SendMessage(method);
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}
