// Stand-in for the Unity engine: plain objects, components and maths the mod is written against.
// There is no scene, renderer or physics; the host steps frames by broadcasting Start and FixedUpdate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static implicit operator bool(Object exists)
        {
            // Only null converts to false here; in Unity a destroyed object also converts to
            // false.
            return !ReferenceEquals(exists, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Components are copied field by field, so references between them still point into
            // the original; Unity's Instantiate remaps those references to the copy.
            return (T)original.Clone();
        }

        internal virtual Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => GetComponent<Transform>();

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            Send(component, "Awake");
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        // Calls the method on every behaviour here and below, as Unity sends its messages
        public void BroadcastMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
            {
                Send(behaviour, methodName);
            }
        }

        private static void Send(Component component, string methodName)
        {
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
        }

        // A copy of the object, its components and its children
        internal override Object Clone()
        {
            GameObject copy = new GameObject(name) { layer = layer };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.components.AddRange(components.Skip(1).Select(component => (Component)component.Clone()));
            copy.components.ForEach(component => component.gameObject = copy);
            foreach (Transform child in transform.children)
            {
                ((GameObject)child.gameObject.Clone()).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform newParent)
        {
            // The local position is kept, so the world position moves; Unity's SetParent keeps the
            // world position by default.
            parent?.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
        }
    }

    // Reads the plain-text bundle: a line an asset, "name Sprite" or "name Component...", and a line
    // that starts with a space is a child of the prefab above it, with components or an "x y z" position
    public class AssetBundle
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            GameObject prefab = null;
            foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n').Where(l => l.Trim() != ""))
            {
                string[] words = line.Trim().Split(' ');
                if (words.Contains("Sprite"))
                {
                    bundle.assets[words[0]] = new Sprite { name = words[0] };
                    continue;
                }

                GameObject gameObject = new GameObject(words[0]);
                if (line.StartsWith(" "))
                {
                    gameObject.transform.SetParent(prefab.transform);
                }
                else
                {
                    bundle.assets[words[0]] = prefab = gameObject;
                }
                if (float.TryParse(words.Last(), out _))
                {
                    gameObject.transform.localPosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                    continue;
                }
                foreach (string word in words.Skip(1))
                {
                    gameObject.AddComponent(Type.GetType(word));
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            assets.TryGetValue(name, out Object asset);
            return asset as T;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2();

        public void Normalize()
        {
            float magnitude = (float)Math.Sqrt(x * x + y * y);
            // A zero vector divides by zero and becomes NaN, whereas Unity's Normalize sets a very
            // short vector to zero.
            x /= magnitude;
            y /= magnitude;
        }

        /// <summary>
        /// Compares exactly, whereas Unity's operator treats vectors within a tiny distance of each
        /// other as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;

        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    }

    // Kept as the direction it looks along: nothing here composes rotations
    public struct Quaternion
    {
        public Vector3 forward;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color white => new Color(1f, 1f, 1f);
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Texture GetTexture(string name)
        {
            return name == "_MainTex" ? mainTexture : null;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string playing;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void Play(string stateName)
        {
            playing = stateName;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public PhysicMaterial material, sharedMaterial;
    }

    public class CapsuleCollider : Collider
    {
        public float radius, height;
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active;
    }
}
