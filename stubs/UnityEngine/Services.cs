// Stand-in for the Unity engine's services: Resources (assets the host registers, else blank
// placeholders), Application (scene loading with builders the host registers, OpenURL, Quit),
// the yield instructions, WWW (a real HTTP GET), PlayerPrefs (in memory), AudioSource (counts its
// plays), GUI.Label (records the texts drawn), Debug, Texture and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal double ResumeAt;

        public WaitForSeconds(float seconds)
        {
            this.Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        internal int Frame;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }

    public class Texture : Object
    {
        public Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode
    {
        Clamp,
        Repeat,
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();

        /// <summary>
        /// Makes an object an asset under a path (the host's part): outside the scene, no
        /// lifecycle calls.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            _assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The registered asset, else a blank placeholder: a 64x64 texture named by its path, or a
        /// blank atlas.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Where nothing fitting is registered, Unity returns null. This stub returns null only
            // for types other than Object, Texture and UIAtlas, and caches each placeholder by
            // type name and path, so repeated loads give the same object.
            Object asset;
            if (_assets.TryGetValue(path, out asset) && !Object.IsNull(asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (systemTypeInstance != typeof(Object) && systemTypeInstance != typeof(Texture) && systemTypeInstance != typeof(UIAtlas))
            {
                return null;
            }
            string key = systemTypeInstance.Name + ":" + path;
            if (!_placeholders.TryGetValue(key, out asset))
            {
                asset = systemTypeInstance == typeof(UIAtlas) ? (Object)new UIAtlas() : new Texture(64, 64);
                asset.name = path;
                _placeholders[key] = asset;
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Finishes at once, while Unity's unload runs asynchronously.
            return new AsyncOperation { isDone = true, progress = 1 };
        }

        internal static bool IsAsset(GameObject go)
        {
            return _assets.ContainsValue(go);
        }

        internal static void Forget(GameObject go)
        {
            foreach (string path in _assets.Where(pair => pair.Value == (Object)go).Select(pair => pair.Key).ToList())
            {
                _assets.Remove(path);
            }
        }

        internal static void Clear()
        {
            _assets.Clear();
            _placeholders.Clear();
        }
    }

    public static class Application
    {
        private const float LoadStep = 0.3f;
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static string _loadingScene;

        /// <summary>
        /// The scene load under way, or null.
        /// </summary>
        public static AsyncOperation Loading { get; private set; }

        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool QuitCalled { get; private set; }

        /// <summary>
        /// The builder that makes a scene's objects (the host's part).
        /// </summary>
        public static void RegisterScene(string name, Action builder)
        {
            _scenes[name] = builder;
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            _loadingScene = levelName;
            Loading = new AsyncOperation();
            return Loading;
        }

        public static void OpenURL(string url)
        {
            // Only records and prints the address; Unity opens it.
            OpenedUrls.Add(url);
            Console.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            // Only sets the flag and the process keeps running, unlike a Unity player, which
            // closes.
            QuitCalled = true;
        }

        /// <summary>
        /// Raises the load's progress each frame; once full, the scene's objects go and the new
        /// scene's builder runs.
        /// </summary>
        internal static void StepLoad()
        {
            if (Loading == null)
            {
                return;
            }
            AsyncOperation operation = Loading;
            // Progress rises by a fixed 0.3 per call: a load reads 0.3, 0.6 and 0.9 over three
            // calls and completes on the fourth. Unity's progress follows the real loading.
            if (operation.progress + LoadStep < 1)
            {
                operation.progress += LoadStep;
                return;
            }
            Loading = null;
            foreach (GameObject go in Engine.Objects)
            {
                if (!go._destroyed && ReferenceEquals(go.transform._parent, null))
                {
                    Object.Destroy(go);
                }
            }
            _scenes[_loadingScene]();
            operation.progress = 1;
            operation.isDone = true;
        }

        internal static void Clear()
        {
            _scenes.Clear();
            Loading = null;
            OpenedUrls.Clear();
            QuitCalled = false;
        }
    }

    /// <summary>
    /// A real HTTP GET through .NET's HttpClient, which honours the http_proxy setting.
    /// </summary>
    public class WWW : YieldInstruction
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<string> _request;

        public WWW(string url)
        {
            this._request = Get(url);
        }

        private static async Task<string> Get(string url)
        {
            using (HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        public bool isDone
        {
            get { return this._request.IsCompleted; }
        }

        public string text
        {
            get { return this._request.IsCompletedSuccessfully ? this._request.Result : string.Empty; }
        }

        public string error
        {
            get
            {
                if (!this._request.IsCompleted || this._request.IsCompletedSuccessfully)
                {
                    return null;
                }
                return this._request.Exception == null ? "canceled" : this._request.Exception.GetBaseException().Message;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// Does nothing, because values live only in memory for the run, unlike Unity, which writes
        /// them to disk.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            _values.Clear();
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The names of the sources played, in order (the host's record of the sounds).
        /// </summary>
        public static readonly List<string> Played = new List<string>();

        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No sound plays, and isPlaying stays true until Stop, while Unity clears it when the
            // clip ends.
            this.isPlaying = true;
            Played.Add(this.name);
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// The texts drawn in this frame's OnGUI.
        /// </summary>
        public static readonly List<string> Drawn = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Engine.Errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("error: " + message);
        }
    }

    /// <summary>
    /// Has no members here, unlike Unity's Random with Range and value.
    /// </summary>
    public static class Random
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Ignores min and max, which Unity's attribute keeps in fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
