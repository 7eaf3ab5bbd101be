// Stand-in for the game engine's (UnityEngine) components and services: renderers, collider,
// rigidbody motion with collision messages, particles, sound flags, camera, sprites, textures,
// PlayerPrefs, input, time, screen, application and WWW. No drawing and no sound output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
        public bool enabled = true;

        internal virtual Vector3 shape { get { return new Vector3(1, 1, 1); } }

        /// <summary>The axis-aligned box of the rotated and scaled shape.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = shape, l = transform.localScale;
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(s.x * l.x, 0, 0), ay = q * new Vector3(0, s.y * l.y, 0), az = q * new Vector3(0, 0, s.z * l.z);
                return new Bounds
                {
                    size = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                        Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                        Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z))
                };
            }
        }
    }

    /// <summary>A flat quad of the sprite's rect at 100 pixels per unit.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        internal override Vector3 shape { get { return sprite == null ? new Vector3(0, 0, 0) : new Vector3(sprite.rect.width / 100f, sprite.rect.height / 100f, 0); } }
    }

    /// <summary>A unit cube.</summary>
    public class MeshRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        Vector3? localSize;

        public Vector3 size
        {
            get
            {
                if (localSize == null)
                {
                    Renderer r = GetComponent<Renderer>();
                    Vector3 s = r != null ? r.shape : new Vector3(1, 1, 1);
                    localSize = new Vector3(s.x, s.y, Math.Max(0.2f, s.z));
                }
                return localSize.Value;
            }
            set { localSize = value; }
        }

        /// <summary>Whether the path from a to b meets the world box (size x localScale around position).</summary>
        internal bool Hit(Vector3 a, Vector3 b)
        {
            Vector3 s = size, l = transform.localScale, c = transform.position;
            float[] half = { Math.Abs(s.x * l.x) / 2, Math.Abs(s.y * l.y) / 2, Math.Abs(s.z * l.z) / 2 };
            float[] centre = { c.x, c.y, c.z }, start = { a.x, a.y, a.z }, move = { b.x - a.x, b.y - a.y, b.z - a.z };
            float t0 = 0, t1 = 1;
            for (int i = 0; i < 3; i++)
            {
                float lo = centre[i] - half[i] - start[i], hi = centre[i] + half[i] - start[i];
                if (move[i] == 0)
                {
                    if (lo > 0 || hi < 0) return false;
                    continue;
                }
                float ta = lo / move[i], tb = hi / move[i];
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1) return false;
            }
            return true;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>Mass 1, no gravity: forces change the velocity, and each frame the body moves by it.</summary>
    public class Rigidbody : Component
    {
        static HashSet<Tuple<Rigidbody, BoxCollider>> contacts = new HashSet<Tuple<Rigidbody, BoxCollider>>();
        Vector3 velocity;

        public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }

        internal void Move()
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            Vector3 from = transform.position;
            transform.position = from + velocity * Time.deltaTime;
            foreach (BoxCollider box in Engine.components.OfType<BoxCollider>().ToList())
            {
                if (box.destroyed || box.gameObject == gameObject || !box.gameObject.activeInHierarchy
                    || !box.Hit(from, transform.position) || !contacts.Add(Tuple.Create(this, box))) continue;
                Collide(gameObject, box.gameObject);
                Collide(box.gameObject, gameObject);
            }
        }

        static void Collide(GameObject self, GameObject other)
        {
            foreach (MonoBehaviour m in self.GetComponents<MonoBehaviour>())
                Engine.Send(m, "OnCollisionEnter", new Collision { gameObject = other });
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Seconds the particles live after the object is created.</summary>
        public float duration = 1;

        public bool IsAlive() { return Engine.time - gameObject.born < duration; }
    }

    /// <summary>Keeps the flags only; no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The point p.z in front of the camera, spread over a 60 degree vertical view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = (float)Math.Tan(Math.PI / 6) * p.z / (Screen.height / 2f);
            Vector3 local = new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Rect textureRect;
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, textureRect = rect, name = texture.name };
        }
    }

    /// <summary>Real pixels, row by row from the bottom-left.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }

        /// <summary>
        /// An empty body: Unity uploads the pixels to the graphics card here, while this stub keeps
        /// them in its array, where SetPixels already put them.
        /// </summary>
        public void Apply() { }
    }

    /// <summary>Kept in memory for the run of the process.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, so log lines mix with the answers Program prints; Unity sends
        /// them to its console and log file instead.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum SystemLanguage { English, Russian, Unknown }

    public static class Application
    {
        /// <summary>From the process's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return language == "ru" ? SystemLanguage.Russian
                    : language == "en" || language == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Fixed false, as in a built player.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Only sets Engine.quit, which Program's loop and Scene.Wait check; Unity closes the
        /// player instead.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }

    public enum KeyCode { W, A, S, D, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Engine.released.Contains(key); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A real HTTP GET (HttpClient, so HttpClient.DefaultProxy applies).</summary>
    public class WWW
    {
        Task<HttpResponseMessage> request;

        public WWW(string url) { request = new HttpClient().GetAsync(url); }

        internal bool isDone { get { return request.IsCompleted; } }

        public string error
        {
            get
            {
                if (!request.IsCompleted) return null;
                if (!request.IsCompletedSuccessfully) return request.Exception == null ? "canceled" : request.Exception.GetBaseException().Message;
                return request.Result.IsSuccessStatusCode ? null : (int)request.Result.StatusCode + " " + request.Result.ReasonPhrase;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// The type is ignored: Unity adds the required component when the script is added, and
        /// this stub adds nothing.
        /// </summary>
        public RequireComponentAttribute(Type type) { }
    }
}
