// Stand-in for the Unity engine's scene loading and WWW downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex, frames;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>
    /// Fetches in the background: http and https for real. When WWW_ROOT is set, https://HOST/PATH is
    /// read from WWW_ROOT/HOST/PATH on this machine instead.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> fetch;

        public WWW(string url)
        {
            fetch = Task.Factory.StartNew(() => Fetch(url).GetAwaiter().GetResult(), TaskCreationOptions.LongRunning);
        }

        public bool isDone { get { return fetch.IsCompleted; } }
        public byte[] bytes { get { return fetch.Status == TaskStatus.RanToCompletion ? fetch.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        /// <summary>Why the download failed; null when it did not.</summary>
        public string error { get { return fetch.IsFaulted ? fetch.Exception.GetBaseException().Message : null; } }

        static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            if (!string.IsNullOrEmpty(root)) return File.ReadAllBytes(Path.Combine(root, uri.Host, uri.AbsolutePath.TrimStart('/')));
            return await client.GetByteArrayAsync(uri);
        }

        /// <summary>Sizes the texture from the downloaded PNG's header.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] b = bytes;
            if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return;
            texture.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
            texture.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static AsyncOperation pending;

        /// <summary>The host registers how each scene of the build is made.</summary>
        public static void Register(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static void LoadScene(int buildIndex) { Load(buildIndex); }

        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            pending = new AsyncOperation { buildIndex = buildIndex };
            return pending;
        }

        // Loading takes three frames; progress then holds at 0.9 until activation is allowed.
        internal static void Advance()
        {
            if (pending == null) return;
            pending.frames++;
            pending.progress = pending.frames >= 3 ? 0.9f : pending.frames * 0.3f;
        }

        internal static void Activate()
        {
            if (pending == null || !pending.allowSceneActivation || pending.progress < 0.9f) return;
            AsyncOperation op = pending;
            pending = null;
            Load(op.buildIndex);
            op.progress = 1f;
            op.isDone = true;
        }

        // The current scene's objects go (those kept by DontDestroyOnLoad stay), then the new scene's objects wake.
        static void Load(int buildIndex)
        {
            PlayerLoop.DestroyPending();
            foreach (GameObject go in PlayerLoop.objects.ToArray())
                if (go.transform.parent == null && !go.persistent) PlayerLoop.DestroyTree(go, true);
            int first = PlayerLoop.objects.Count;
            PlayerLoop.suspendAwake++;
            try { scenes[buildIndex](); }
            finally { PlayerLoop.suspendAwake--; }
            foreach (GameObject go in PlayerLoop.objects.GetRange(first, PlayerLoop.objects.Count - first))
                if (go.transform.parent == null) go.Activated();
        }

        internal static void Reset() { scenes.Clear(); pending = null; }
    }
}

namespace UnityEngine.UI
{
    // Only imported by the game's files: nothing here is used.
    internal static class Namespace { }
}

namespace UnityEngine.Networking
{
    // Only imported by the game's files: nothing here is used.
    internal static class Namespace { }
}
