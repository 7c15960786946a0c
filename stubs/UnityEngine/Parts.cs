// Stand-in for the Unity engine: input, time, log, physics bodies, audio, UI and the other plain
// holders the scripts call.
using System;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape, F1, Z, D, UpArrow, DownArrow, RightArrow, LeftArrow, Alpha1, Alpha2, Alpha3, Alpha4 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);

        /// <summary>
        /// Only the arrow keys count here, and any axis name other than "Horizontal" reads the up
        /// and down arrows, unlike Unity, which throws for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0)
            : (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static System.Random r = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => r.Next(minInclusive, maxExclusive);
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources[path];
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        /// <summary>
        /// Velocity changes at once, by force over mass times 0.02 seconds, whereas Unity applies
        /// the force at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * (0.02f / mass);
    }

    public class BoxCollider : Behaviour { }
    public class MeshRenderer : Behaviour { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.loading = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Host.scene };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
