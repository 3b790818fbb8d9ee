// A plain stand-in for the Unity engine, which this machine lacks: only the types and members
// that the scripts and the game's own classes call. No physics or rendering: the host program
// (example/Program.cs) does Unity's part, setting Time.deltaTime and sending the messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public static Vector2 operator /(Vector2 p_a, float p_divider)
        {
            return new Vector2 { x = p_a.x / p_divider, y = p_a.y / p_divider };
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b)
        {
            return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
        }

        public static Vector3 operator -(Vector3 p_a, Vector3 p_b)
        {
            return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
        }

        public static Vector3 operator /(Vector3 p_a, float p_divider)
        {
            return new Vector3(p_a.x / p_divider, p_a.y / p_divider, p_a.z / p_divider);
        }

        public static implicit operator Vector3(Vector2 p_vector)
        {
            return new Vector3(p_vector.x, p_vector.y, 0);
        }

        public static implicit operator Vector2(Vector3 p_vector)
        {
            return new Vector2 { x = p_vector.x, y = p_vector.y };
        }

        public override string ToString()
        {
            return string.Format("({0:0.###}, {1:0.###}, {2:0.###})", x, y, z);
        }
    }

    public struct Color
    {
        public static readonly Color white = new Color(1, 1, 1, 1);

        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static int Range(int p_min, int p_max)
        {
            return s_random.Next(p_min, p_max);
        }

        public static float Range(float p_min, float p_max)
        {
            // Unity's float Range can return the maximum; this one never does, since NextDouble
            // stays below 1.
            return p_min + (p_max - p_min) * (float)s_random.NextDouble();
        }
    }

    public static class Debug
    {
        public static void Log(object p_message)
        {
            Console.WriteLine(p_message);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity sets deltaTime each frame, scaled by timeScale; here it is a plain field only the
        /// host sets, and timeScale changes nothing.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1.0f;
    }

    public class GameObject
    {
        public string       name;
        public string       tag = "Untagged";
        public Transform    transform = new Transform();

        private static readonly List<GameObject> s_scene = new List<GameObject>();
        private readonly List<Component> m_components = new List<Component>();

        public GameObject(string p_name)
        {
            name = p_name;
            s_scene.Add(this);
        }

        /// The active object of that name made last, as the host's scene finds it.
        public static GameObject Find(string p_name)
        {
            return s_scene.FindLast(_object => _object.name == p_name && _object.activeSelf);
        }

        public bool activeSelf { get; private set; } = true;

        public GameObject gameObject
        {
            get { return this; }
        }

        public void SetActive(bool p_value)
        {
            activeSelf = p_value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T l_component = new T();
            l_component.gameObject = this;
            // Unity runs Awake at once on a component added to an active object; here nothing runs
            // until the host sends it.
            m_components.Add(l_component);
            return l_component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)m_components.Find(_component => _component is T);
        }

        /// Calls the method of that name, public or not, on each component that has one, as Unity
        /// sends Awake, Start, Update and OnCollisionEnter2D.
        public void SendMessage(string p_methodName, object p_value = null)
        {
            foreach (Component _component in m_components.ToArray())
            {
                // Unity's SendMessage logs an error by default when no component has the method;
                // this one then does nothing.
                MethodInfo l_method = _component.GetType().GetMethod(p_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (l_method != null)
                {
                    l_method.Invoke(_component, l_method.GetParameters().Length == 0 ? null : new[] { p_value });
                }
            }
        }
    }

    public class Transform
    {
        public Transform    parent;
        public Vector3      localPosition;
        public Vector3      localEulerAngles;
        public Vector3      localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Only the parent's position is added, unlike Unity, which also applies the parent's
            // rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
    }

    public class TrailRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        public bool     isKinematic;
        public Vector2  velocity;
        public float    angularVelocity;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class ParticleSystem : Component
    {
        public float    startSpeed;
        public int      particleCount;

        /// <summary>
        /// Unity's particleCount counts living particles, which die off; here it only grows with
        /// each Emit.
        /// </summary>
        public void Emit(int p_count)
        {
            particleCount += p_count;
        }
    }

    public class AudioClip
    {
        public string name;
    }

    /// Stands in for the sound device: it logs what it would play.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip p_clip, float p_volume)
        {
            Debug.Log("AudioSource plays " + p_clip.name + " at volume " + p_volume.ToString("0.##"));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
