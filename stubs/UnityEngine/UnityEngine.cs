// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI). It is not Unity: it holds only
// what the scripts in src/ call, doing that work in plain .NET, so that the game builds and runs
// outside the editor. The scene and the player loop are done by the start in example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes a GameObject out of the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                GameObject.scene.Remove(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        // The scene's live objects, in the order they were made; the start draws them.
        public static readonly List<GameObject> scene = new List<GameObject>();

        public string tag;
        public Transform transform = new Transform();
        private readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            name = "New Game Object";
            scene.Add(this);
        }

        /// <summary>
        /// Makes the component as the engine does: never through a constructor that takes
        /// arguments, through the parameterless one where there is one.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var constructor = typeof(T).GetConstructor(Type.EmptyTypes);
            T component = constructor != null ? (T)constructor.Invoke(null) : (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // Routines stopped at a yield, for the player loop to resume.
        public static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>
        /// Runs the routine at once up to its first yield, as the engine does, and keeps it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (Resume(routine))
            {
                coroutines.Add(routine);
            }
        }

        /// <summary>
        /// The player loop's part: resumes each kept routine up to its next yield, and drops the
        /// ones that end.
        /// </summary>
        public static void ResumeCoroutines()
        {
            foreach (IEnumerator routine in coroutines.ToArray())
            {
                if (!Resume(routine))
                {
                    coroutines.Remove(routine);
                }
            }
        }

        // As in the engine, an exception in a routine is logged and ends that routine only.
        private static bool Resume(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                return false;
            }
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }

        public static int RoundToInt(float value)
        {
            return (int)Math.Round(value);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int one => new Vector2Int(1, 1);

        public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.x + b.x, a.y + b.y);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
