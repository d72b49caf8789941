// Stand-in for the Unity 4 engine (UnityEngine): only the members the game's scripts call. The
// engine's own part, the frame loop, lives in Motor.cs. What a person would see or hear is printed
// through Motor.Mostra, which stands in for the renderer and the speaker.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destruido;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destruido; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied: any other Object throws InvalidCastException at
            // this cast, unlike Unity, which also clones a component with its object.
            GameObject copia = ((GameObject)original).Copia(null);
            copia.name += "(Clone)";
            copia.transform.position = position;
            copia.transform.localRotation = rotation;
            return copia;
        }

        // Like Unity, the object goes at the end of the frame.
        public static void Destroy(Object obj) { Motor.destruir.Add((GameObject)obj); }
    }

    public class GameObject : Object
    {
        // The engine's part: a prefab and its children stay outside the scene until copied.
        public bool prefab;
        internal bool ativo = true;
        internal List<Component> componentes = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Motor.objetos.Add(this);
        }

        internal bool naCena
        {
            get { return !destruido && ativo && (transform.parent == null ? !prefab : transform.parent.gameObject.naCena); }
        }

        public static GameObject Find(string name) { return Motor.objetos.FirstOrDefault(o => o.name == name && o.naCena); }

        public void SetActive(bool value)
        {
            if (value != ativo) Motor.Mostra((value ? "aparece " : "some ") + Motor.Nome(this));
            ativo = value;
        }

        public T GetComponent<T>() where T : Component { return componentes.OfType<T>().FirstOrDefault(); }

        public Component AddComponent(Type tipo) { return Adiciona((Component)Activator.CreateInstance(tipo)); }

        Component Adiciona(Component c)
        {
            c.gameObject = this;
            componentes.Add(c);
            if (naCena) Motor.Chama(c, "Awake");
            return c;
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public void SendMessage(string methodName, object value = null)
        {
            // A message no component answers is dropped silently, unlike Unity, whose SendMessage
            // by default logs an error when there is no receiver.
            foreach (Component c in componentes.ToList()) Motor.Chama(c, methodName, value);
        }

        internal GameObject Copia(Transform pai)
        {
            GameObject c = new GameObject(name) { ativo = ativo };
            c.transform.parent = pai;
            c.transform.localPosition = transform.localPosition;
            c.transform.localRotation = transform.localRotation;
            c.transform.localScale = transform.localScale;
            foreach (Component k in componentes) c.Adiciona(k.Clona());
            foreach (Transform filho in transform) filho.gameObject.Copia(c.transform);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        internal Component Clona() { return (Component)MemberwiseClone(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool iniciado;
        public void StartCoroutine(IEnumerator routine) { Motor.IniciaRotina(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    // Positions add up along the parents; rotation and scale are kept but not composed.
    public class Transform : Component, IEnumerable
    {
        Transform pai;
        internal List<Transform> filhos = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return pai; }
            set
            {
                Vector3 p = position;
                if (pai != null) pai.filhos.Remove(this);
                pai = value;
                if (pai != null) pai.filhos.Add(this);
                position = p;
            }
        }

        public Vector3 position
        {
            get { return pai == null ? localPosition : pai.position + localPosition; }
            set { localPosition = pai == null ? value : value - pai.position; }
        }

        /// <summary>
        /// Gives the local rotation, unlike Unity, which composes it with the parents' rotations.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } }

        public Vector3 localEulerAngles
        {
            get { return localRotation.angulos; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward
        {
            get
            {
                double x = localRotation.angulos.x * Math.PI / 180, y = localRotation.angulos.y * Math.PI / 180;
                return new Vector3((float)(Math.Cos(x) * Math.Sin(y)), (float)(0 - Math.Sin(x)), (float)(Math.Cos(x) * Math.Cos(y)));
            }
        }

        /// <summary>
        /// Only direct children are searched, by exact name, so a path with '/' gives null, unlike
        /// Unity, which walks it down the hierarchy.
        /// </summary>
        public Transform Find(string name) { return filhos.FirstOrDefault(f => f.gameObject.name == name); }
        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return filhos.ToList().GetEnumerator(); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Compares the three floats exactly, unlike Unity, whose == treats vectors closer than a
        /// tiny tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
    }

    // Kept as its Euler angles, which is all the scripts give it.
    public struct Quaternion
    {
        internal Vector3 angulos;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { angulos = new Vector3(x, y, z) }; }
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, width, height); }
    }

    public static class Mathf
    {
        // Unity's Mono prints a negative zero as "0"; adding +0 turns -0 into +0 so the timer shows "00".
        public static float Ceil(float f) { return (float)Math.Ceiling(f) + 0f; }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public static class Random
    {
        static readonly System.Random gerador = new System.Random();
        public static int Range(int min, int max) { return gerador.Next(min, max); }
        /// <summary>
        /// max is never reached, since NextDouble stays below 1, unlike Unity's float Range, which
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)gerador.NextDouble() * (max - min); }
    }

    public enum KeyCode { None, Z }

    // The host sets the pointer and the button and key state; Motor clears the one-frame flags.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool botao, apertou, soltou;
        public static KeyCode tecla;
        public static bool GetKeyDown(KeyCode key) { return key == tecla; }
        /// <summary>
        /// The button number is ignored, so every button reads the same state, unlike Unity, where
        /// each button has its own.
        /// </summary>
        public static bool GetMouseButton(int button) { return botao; }
        public static bool GetMouseButtonDown(int button) { return apertou; }
        public static bool GetMouseButtonUp(int button) { return soltou; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width = 720, height = 1280;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/30 s every frame, unlike Unity, where the value is the time the last frame
        /// took.
        /// </summary>
        public static float deltaTime = 1f / 30;
    }

    public static class Debug
    {
        public static void Log(object message) { Motor.Registra(message); }
        public static void LogWarning(object message) { Motor.Registra(message); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> valores = new Dictionary<string, object>();
        public static bool HasKey(string key) { return valores.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return valores.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { valores[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return valores.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { valores[key] = value; }
        public static void Save() { }
    }

    // Loads from the Resources folder beside the program: a .wav is an AudioClip, a .png a Texture2D.
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance = null)
        {
            string arquivo = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object o = File.Exists(arquivo + ".wav") ? new AudioClip() : File.Exists(arquivo + ".png") ? (Object)new Texture2D() : null;
            if (o == null || systemTypeInstance != null && !systemTypeInstance.IsInstanceOfType(o)) return null;
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() { Motor.Som(clip); }
        public void PlayOneShot(AudioClip clip) { Motor.Som(clip); }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AnimationState
    {
        /// <summary>
        /// length is 1 for every state, unlike Unity, where it is the clip's length.
        /// </summary>
        public float speed = 1, time, length = 1;
    }

    // Played forwards the screen is shown, backwards it is hidden.
    public class Animation : Component
    {
        Dictionary<string, AnimationState> estados = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            // Any name gives a state, made on first use, unlike Unity, which returns null for a
            // clip the Animation does not have.
            get { AnimationState e; return estados.TryGetValue(name, out e) ? e : estados[name] = new AnimationState(); }
        }

        public void Play(string animation) { Motor.Mostra((this[animation].speed < 0 ? "esconde " : "mostra ") + gameObject.name); }
    }

    public class Renderer : Component
    {
        Material m;
        public Material material { get { return m ?? (m = new Material { dono = Motor.Nome(gameObject) }); } }
    }

    public class Material
    {
        internal string dono;
        Texture textura;

        public Texture mainTexture
        {
            get { return textura; }
            set
            {
                if (value?.name != textura?.name) Motor.Mostra("imagem " + dono + ": " + (value == null ? "nenhuma" : value.name));
                textura = value;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Only prints the force and moves nothing, unlike Unity, which pushes the body.
        /// </summary>
        public void AddForce(Vector3 force) { Motor.Mostra("bola lançada com força " + force); }
    }

    public class Collider : Component { }

    public class WaitForSeconds
    {
        internal float segundos;
        public WaitForSeconds(float seconds) { segundos = seconds; }
    }

    // A plain HTTP GET, done at once so that the frames stay repeatable.
    public class WWW
    {
        static readonly HttpClient cliente = new HttpClient();
        public string text, error;
        public bool isDone = true;

        public WWW(string url)
        {
            try
            {
                HttpResponseMessage r = cliente.GetAsync(url).Result;
                text = r.Content.ReadAsStringAsync().Result;
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
