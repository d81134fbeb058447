// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// Assets: Resources (text files from Engine.ResourceFolders, placeholder prefabs), AssetBundle and Caching
// (placeholder bundles), blank textures and sprites, audio that plays nothing, Animation that counts no frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class TextAsset : Object
    {
        readonly byte[] content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { content = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(content);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public byte[] bytes { get { return content; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        internal int w = 8, h = 8;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / w, 1f / h); } }
    }

    // Blank: sizes and settings are kept, pixels are not.
    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        static Texture2D white;
        public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" }); } }

        public Color GetPixel(int x, int y) { return Color.clear; }
        public Color GetPixelBilinear(float u, float v) { return Color.clear; }
        public void SetPixel(int x, int y, Color c) { }
        public Color[] GetPixels() { return new Color[w * h]; }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[Math.Max(0, blockWidth * blockHeight)]; }
        public Color32[] GetPixels32() { return new Color32[w * h]; }
        public void SetPixels(Color[] colors) { }
        public void SetPixels(Color[] colors, int miplevel) { }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { }
        public void SetPixels32(Color32[] colors) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        /// <summary>
        /// Only the stored size changes; the format overload also records the new format, and both
        /// always report success.
        /// </summary>
        public bool Resize(int width, int height) { w = width; h = height; return true; }
        public bool Resize(int width, int height, TextureFormat f, bool hasMipMap) { format = f; return Resize(width, height); }
        public void Compress(bool highQuality) { }

        // Takes the size from a PNG or JPEG header; anything else leaves an 8x8 texture and answers false.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int iw, ih;
            if (Png.Size(data, out iw, out ih)) { w = iw; h = ih; return true; }
            w = h = 8;
            return false;
        }
        public void LoadRawTextureData(byte[] data) { }
        /// <summary>
        /// Returns a blank image of the texture's current size, RGB for RGB24 and RGBA for anything
        /// else, because no pixels are kept. Unity encodes the texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return Png.Blank(w, h, format == TextureFormat.RGB24); }
        /// <summary>
        /// Both JPG overloads return PNG bytes and ignore quality, whereas Unity produces JPEG
        /// data.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderTextureFormat format { get; set; }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public void DiscardContents() { }
        /// <summary>
        /// Every call makes a new texture and ReleaseTemporary does nothing. Unity keeps a pool and
        /// reuses a released temporary texture of matching size and format.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) { return new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing }; }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get; private set; }       // in pixels, as in Unity
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public bool packed { get { return false; } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) { Debug.LogError("Texture is null"); return null; }
            return new Sprite
            {
                texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name,
            };
        }
        internal static Sprite Blank(string name)
        {
            var t = new Texture2D(64, 64) { name = name };
            var s = Create(t, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; }
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, even a name no shader has. Unity returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get { return 16; } }
        public bool dynamic { get { return true; } }
        public Material material { get; set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get { return 0; } }
        public int channels { get { return 1; } }
        public int frequency { get { return 44100; } }
    }

    // Plays nothing: a play lasts the clip's length (0 for placeholder clips), a loop until Stop.
    public class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        /// <summary>
        /// Setting time is ignored, while in Unity it seeks within the clip. Reading it gives the
        /// seconds since the last Play while the source counts as playing, and 0 otherwise.
        /// </summary>
        public float time { get { return isPlaying ? (float)(Time.clock - startedAt) : 0f; } set { } }
        public bool isPlaying
        {
            get { return playing && (loop || (clip != null && Time.clock - startedAt < clip.length)); }
        }
        public void Play() { playing = true; startedAt = Time.clock; }
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// The delay is ignored and play starts at once; Unity waits for the delay first.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playing = false; }
        /// <summary>
        /// Pause stops the source for good, because UnPause does nothing. In Unity, UnPause resumes
        /// from where the source paused.
        /// </summary>
        public void Pause() { playing = false; }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    // Plays nothing: isPlaying is false right after Play.
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return false; } }
        public bool IsPlaying(string name) { return false; }
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public bool Play(PlayMode mode) { return true; }
        public bool Play(string animation, PlayMode mode) { return true; }
        public void Stop() { }
        public void Stop(string name) { }
        public void CrossFade(string animation) { }
        public void CrossFade(string animation, float fadeLength) { }
        public System.Collections.IEnumerator GetEnumerator() { yield break; }
    }
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };

        internal static void Reset() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // TextAsset: a file under one of Engine.ResourceFolders or null. Sprites, textures, clips: blank assets.
        // Anything else (GameObject or a component type): the placeholder prefab for the path, the same one each time.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var text = LoadText(path);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string key = type.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object r;
            if (type == typeof(Sprite)) r = Sprite.Blank(name);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) r = new Texture2D(64, 64) { name = name };
            else if (type == typeof(AudioClip)) r = new AudioClip { name = name };
            else if (type == typeof(Material)) r = new Material((Shader)null) { name = name };
            else if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Prefab(path);
                r = typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
            }
            else return null;
            cache[key] = r;
            return r;
        }

        static GameObject Prefab(string path)
        {
            Object o;
            string key = "prefab:" + path;
            if (cache.TryGetValue(key, out o) && o != null) return (GameObject)o;
            var go = Runtime.MakePrefab(path.Substring(path.LastIndexOf('/') + 1));
            cache[key] = go;
            return go;
        }

        static TextAsset LoadText(string path)
        {
            if (Engine.ResourceFolders == null) return null;
            foreach (var folder in Engine.ResourceFolders)
                foreach (var ext in textExtensions)
                {
                    var f = Path.Combine(folder, path + ext);
                    if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
                }
            return null;
        }

        /// <summary>
        /// Both overloads always return an empty array, whatever the folder holds.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }

    // A placeholder bundle. If the downloaded bytes are a text list of asset names (one a line), the bundle
    // holds those names; otherwise it holds any name asked for and lists none.
    public class AssetBundle : Object
    {
        string[] names;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static AssetBundle Placeholder(string name, byte[] bytes)
        {
            var b = new AssetBundle { name = name };
            if (bytes != null && bytes.Length > 0 && Array.IndexOf(bytes, (byte)0) < 0)
            {
                var list = new List<string>();
                foreach (var line in Encoding.UTF8.GetString(bytes).Split('\n'))
                {
                    var n = line.Trim().TrimStart('\uFEFF');
                    if (n.Length > 0) list.Add(n);
                }
                if (list.Count > 0) b.names = list.ToArray();
            }
            return b;
        }

        public bool isStreamedSceneAssetBundle { get { return false; } }
        public Object mainAsset { get { return null; } }
        public string[] GetAllAssetNames() { return names == null ? new string[0] : (string[])names.Clone(); }
        public string[] GetAllScenePaths() { return new string[0]; }

        // Unity matches a full asset path, a file name or a file name without extension, ignoring case.
        string Resolve(string n)
        {
            if (n == null) return null;
            if (names == null) return n;
            foreach (var full in names)
            {
                string file = full.Substring(full.LastIndexOf('/') + 1);
                string bare = file.Contains(".") ? file.Substring(0, file.LastIndexOf('.')) : file;
                if (string.Equals(full, n, StringComparison.OrdinalIgnoreCase) || string.Equals(file, n, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(bare, n, StringComparison.OrdinalIgnoreCase)) return full;
            }
            return null;
        }
        public bool Contains(string n) { return Resolve(n) != null; }

        public Object LoadAsset(string n) { return LoadAsset(n, typeof(Object)); }
        public T LoadAsset<T>(string n) where T : Object { return LoadAsset(n, typeof(T)) as T; }
        public Object LoadAsset(string n, Type type)
        {
            var full = Resolve(n);
            if (full == null) return null;
            if (type == null || type == typeof(Object)) type = GuessType(full);
            Object o;
            string key = type.FullName + ":" + full;
            if (loaded.TryGetValue(key, out o) && o != null) return o;
            o = Make(full, type);
            if (o != null) loaded[key] = o;
            return o;
        }
        /// <summary>
        /// Loads at once, before the request is returned, rather than over later frames as in
        /// Unity.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string n) { return new AssetBundleRequest { asset = LoadAsset(n) }; }
        public AssetBundleRequest LoadAssetAsync<T>(string n) { return new AssetBundleRequest { asset = LoadAsset(n, typeof(T)) }; }
        public AssetBundleRequest LoadAssetAsync(string n, Type type) { return new AssetBundleRequest { asset = LoadAsset(n, type) }; }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            var all = LoadAllAssets(typeof(T));
            var r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public Object[] LoadAllAssets(Type type)
        {
            var r = new List<Object>();
            foreach (var n in GetAllAssetNames())
            {
                var o = LoadAsset(n, type);
                if (o != null && (type == null || type.IsInstanceOfType(o))) r.Add(o);
            }
            return r.ToArray();
        }
        /// <summary>
        /// With true, every asset loaded from this bundle is marked destroyed. With either argument
        /// the bundle forgets what it loaded and marks itself destroyed.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) o.destroyed = true;
            loaded.Clear();
            destroyed = true;
        }

        static Type GuessType(string n)
        {
            var ext = Path.GetExtension(n).ToLowerInvariant();
            if (ext == ".wav" || ext == ".mp3" || ext == ".ogg" || ext == ".aif" || ext == ".aiff") return typeof(AudioClip);
            if (ext == ".txt" || ext == ".json" || ext == ".bytes" || ext == ".csv" || ext == ".xml") return typeof(TextAsset);
            if (ext == ".prefab") return typeof(GameObject);
            return typeof(Texture2D);
        }
        static Object Make(string full, Type type)
        {
            string file = full.Substring(full.LastIndexOf('/') + 1);
            string bare = file.Contains(".") ? file.Substring(0, file.LastIndexOf('.')) : file;
            if (type == typeof(Sprite)) return Sprite.Blank(bare);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(64, 64) { name = bare };
            if (type == typeof(AudioClip)) return new AudioClip { name = bare };
            if (type == typeof(TextAsset)) return new TextAsset("") { name = bare };
            if (type == typeof(Material)) return new Material((Shader)null) { name = bare };
            if (type == typeof(GameObject)) return Runtime.MakePrefab(bare);
            if (typeof(Component).IsAssignableFrom(type)) return Runtime.MakePrefab(bare).GetComponent(type);
            return null;
        }

        /// <summary>
        /// Unity returns null when the data or file is not a valid asset bundle. This stub always
        /// returns a placeholder: a missing file or non-text bytes give a bundle that answers to
        /// any asset name.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return Placeholder("memory", binary); }
        public static AssetBundle LoadFromFile(string path) { return Placeholder(Path.GetFileName(path), File.Exists(path) ? File.ReadAllBytes(path) : null); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
    }

    public sealed class Caching
    {
        public static bool ready { get { return true; } }
        public static bool enabled { get; set; } = true;
        public static bool compressionEnabled { get; set; } = true;
        public static long spaceFree { get { return 4L << 30; } }
        public static long spaceOccupied { get { return 0; } }
        public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static bool CleanCache() { return true; }
        public static bool ClearCache() { return true; }
        /// <summary>
        /// Always false, so every versioned bundle counts as uncached. Cache cleaning always
        /// reports success, and spaceFree is a fixed figure, not the disk's real free space.
        /// </summary>
        public static bool IsVersionCached(string url, int version) { return false; }
    }

    // Minimal PNG reading (size) and writing (a blank image, zlib stream with adler32).
    internal static class Png
    {
        public static bool Size(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte m = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public static byte[] Blank(int w, int h, bool rgb)
        {
            w = Math.Max(w, 1); h = Math.Max(h, 1);
            int bpp = rgb ? 3 : 4;
            var raw = new byte[(long)h * (1 + w * bpp)];   // filter byte 0 + zero pixels on every row
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = (byte)(rgb ? 2 : 6);
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x01);
            using (var def = new DeflateStream(z, CompressionMode.Compress, true)) def.Write(raw, 0, raw.Length);
            uint a = 1, b = 0;
            foreach (var x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
            var ad = new byte[4]; Be(ad, 0, (int)((b << 16) | a));
            z.Write(ad, 0, 4);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void Be(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Be(len, 0, data.Length);
            s.Write(len, 0, 4);
            var td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
            data.CopyTo(td, 4);
            s.Write(td, 0, td.Length);
            var crc = new byte[4]; Be(crc, 0, (int)Crc(td));
            s.Write(crc, 0, 4);
        }
        static uint[] table;
        static uint Crc(byte[] d)
        {
            if (table == null)
            {
                table = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; table[n] = c; }
            }
            uint r = 0xFFFFFFFFu;
            foreach (var x in d) r = table[(r ^ x) & 0xFF] ^ (r >> 8);
            return r ^ 0xFFFFFFFFu;
        }
    }
}
