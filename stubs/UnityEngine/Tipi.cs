// Sostituto (stand-in) del motore Unity: tipi di valore, attributi, tempo, input, preferenze,
// applicazione, audio, cursore, texture e schermo. Non c'è renderer: lo schermo e le texture
// di rendering sono pixel vuoti della misura giusta; l'audio scrive su standard output che cosa
// suonerebbe e a che volume.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color green => new Color(0f, 1f, 0f);
        /// <summary>
        /// Components are compared exactly. Unity's Color equality tolerates tiny differences, so
        /// values that Unity treats as equal can differ here.
        /// </summary>
        public static bool operator ==(Color c1, Color c2) => c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a;
        public static bool operator !=(Color c1, Color c2) => !(c1 == c2);
        public override bool Equals(object altro) => altro is Color c && this == c;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Random
    {
        static System.Random generatore = new System.Random();
        /// <summary>
        /// The same seed repeats the same sequence here, but not the numbers Unity would produce
        /// for that seed.
        /// </summary>
        public static void InitState(int seed) => generatore = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => generatore.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> premuti = new HashSet<KeyCode>(), giu = new HashSet<KeyCode>(), su = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => premuti.Contains(key);
        public static bool GetKeyDown(KeyCode key) => giu.Contains(key);
        public static bool GetKeyUp(KeyCode key) => su.Contains(key);

        internal static void Imposta(KeyCode key, bool premuto)
        {
            if (premuto && premuti.Add(key)) giu.Add(key);
            if (!premuto && premuti.Remove(key)) su.Add(key);
        }

        internal static void FineFotogramma()
        {
            giu.Clear();
            su.Clear();
        }
    }

    // Le preferenze stanno in un file accanto al programma: un avvio successivo legge ciò che Save ha scritto
    public static class PlayerPrefs
    {
        static Dictionary<string, object> valori;
        static string Percorso => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, object> Valori => valori ??= File.Exists(Percorso)
            ? File.ReadAllLines(Percorso).Select(r => r.Split('\t')).ToDictionary(c => c[1], c => Leggi(c[0], c[2]))
            : new Dictionary<string, object>();

        static object Leggi(string tipo, string testo) =>
            tipo == "int" ? int.Parse(testo) : tipo == "float" ? float.Parse(testo, CultureInfo.InvariantCulture) : (object)testo;

        internal static void Dimentica() => valori = null;

        static T Prendi<T>(string key, T defaultValue) => Valori.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => Valori.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prendi(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Prendi(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Prendi(key, defaultValue);
        public static void SetInt(string key, int value) => Valori[key] = value;
        public static void SetFloat(string key, float value) => Valori[key] = value;
        public static void SetString(string key, string value) => Valori[key] = value;
        public static void DeleteAll() => Valori.Clear();

        /// <summary>
        /// Only Save writes the file. Quit does not write it, whereas Unity also saves preferences
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(Percorso, Valori.Select(kv =>
            (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
    }

    public enum SystemLanguage { English, French, German, Italian, Spanish, Unknown }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only five languages are recognised, and every other culture gives Unknown.
                // Unity's enum has many more values.
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() => Player.QuitRequested = true;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Deserialization is done by Newtonsoft.Json, which also fills public properties and
        /// dictionaries. Unity's JsonUtility reads only public or SerializeField fields.
        /// </summary>
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    public class AudioClip : Object { }

    public class AudioSource : MonoBehaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip)
            {
                Console.WriteLine("suono: " + clip.name + " volume " + (volume * AudioListener.volume).ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class Camera : MonoBehaviour { }

    public class Animator : MonoBehaviour
    {
        internal readonly Dictionary<string, int> parametri = new Dictionary<string, int>();
        public void SetTrigger(string name) => parametri[name] = 1;
        public void SetInteger(string name, int value) => parametri[name] = value;
    }

    public class LineRenderer : Component
    {
        internal Vector3[] posizioni = new Vector3[0];
        public float startWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public int positionCount { get => posizioni.Length; set => Array.Resize(ref posizioni, value); }
        public void SetPosition(int index, Vector3 position) => posizioni[index] = position;
    }

    public enum CursorMode { Auto, ForceHardware, ForceSoftware }

    public static class Cursor
    {
        internal static Texture2D texture;
        internal static CursorMode modo;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            modo = cursorMode;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixel in memoria: decodifica PNG/JPEG e codifica PNG con System.Drawing (libgdiplus su Mono)
    public class Texture2D : Texture
    {
        Bitmap pixel;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            try
            {
                using (Bitmap letta = new Bitmap(new MemoryStream(data)))
                {
                    pixel = new Bitmap(letta);
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            width = pixel.Width;
            height = pixel.Height;
            return true;
        }

        // Non c'è renderer: ciò che si legge dallo schermo sono pixel vuoti
        public void ReadPixels(Rect source, int destX, int destY) => pixel = null;

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (Bitmap immagine = pixel != null ? new Bitmap(pixel) : new Bitmap(width, height))
            using (MemoryStream flusso = new MemoryStream())
            {
                immagine.Save(flusso, ImageFormat.Png);
                return flusso.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing, unlike Unity.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Rect, pivot and pixelsPerUnit are ignored; only the texture is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// The blank image is written immediately. Unity writes the screenshot at the end of the
        /// frame.
        /// </summary>
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }
}
