// Stand-in for the Unity engine's assets and renderers: Sprite, Texture2D, AudioClip, AudioSource,
// SpriteRenderer, Camera, Canvas, CanvasGroup, Gizmos; WWW over local files; Ping really pinging.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A blank placeholder picture with a name (the art is not here).</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
        /// <summary>
        /// The rectangle is a fixed 100 by 100 here, whatever the texture; in Unity it is the
        /// sprite's own area in its texture.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
        public Texture2D texture { get; set; }
        /// <summary>
        /// The rect and pivot arguments are ignored in this stub; Unity builds the sprite from that
        /// part of the texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture?.name) { texture = texture }; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>There is no screen here: the pixels read are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        /// <summary>
        /// Nothing is decoded and the size stays as it was: any non-null array answers true,
        /// whereas Unity parses the image, resizes the texture to it and answers false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null; }

        /// <summary>A real PNG of the texture's (blank) pixels.</summary>
        public byte[] EncodeToPNG()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                void Chunk(string type, byte[] data)
                {
                    byte[] len = BitConverter.GetBytes(data.Length); Array.Reverse(len); ms.Write(len, 0, 4);
                    byte[] t = System.Text.Encoding.ASCII.GetBytes(type); ms.Write(t, 0, 4); ms.Write(data, 0, data.Length);
                    byte[] crc = BitConverter.GetBytes(Crc(t, data)); Array.Reverse(crc); ms.Write(crc, 0, 4);
                }
                ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                byte[] w = BitConverter.GetBytes(width); Array.Reverse(w); Array.Copy(w, 0, ihdr, 0, 4);
                byte[] h = BitConverter.GetBytes(height); Array.Reverse(h); Array.Copy(h, 0, ihdr, 4, 4);
                ihdr[8] = 8; ihdr[9] = 6;
                Chunk("IHDR", ihdr);
                using (MemoryStream raw = new MemoryStream())
                {
                    for (int y = 0; y < height; y++)
                    {
                        raw.WriteByte(0);
                        for (int x = 0; x < width; x++) { Color32 p = pixels[y * width + x]; raw.Write(new[] { p.r, p.g, p.b, p.a }, 0, 4); }
                    }
                    using (MemoryStream z = new MemoryStream())
                    {
                        using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
                        Chunk("IDAT", z.ToArray());
                    }
                }
                Chunk("IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        private static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xffffffff;
            foreach (byte[] part in new[] { type, data })
                foreach (byte b in part)
                {
                    c ^= b;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
                }
            return c ^ 0xffffffff;
        }
    }

    /// <summary>A silent placeholder clip with a name.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; } = 30f;
    }

    /// <summary>Plays nothing; keeps what it was told, and is "playing" for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        private float playingUntil = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; }
        public bool isPlaying { get { return clip != null && (loop ? playingUntil >= 0f : Time.unscaledTime < playingUntil); } }

        public void Play() { if (clip != null) playingUntil = Time.unscaledTime + clip.length; }
        public void PlayDelayed(float delay) { if (clip != null) playingUntil = Time.unscaledTime + delay + clip.length; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playingUntil = -1f; }
        /// <summary>
        /// Pausing forgets the play time just as Stop does, unlike Unity, where a paused source
        /// keeps its place for UnPause.
        /// </summary>
        public void Pause() { playingUntil = -1f; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
        public bool flipX { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Any camera found counts here, unlike Unity, which answers only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Reads a local file (a path or a file:// address); other addresses answer with an error.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try
            {
                if (path.Contains("://")) error = "no network here: " + url;
                else bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        /// <summary>
        /// True at once, since the file is read in the constructor; Unity's download runs over
        /// later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        public void Dispose() { }
    }

    /// <summary>Sends a real ICMP echo to the address.</summary>
    public sealed class Ping
    {
        private readonly Task<System.Net.NetworkInformation.PingReply> reply;

        public Ping(string address)
        {
            ip = address;
            reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 2000);
        }

        public string ip { get; }
        public bool isDone { get { return reply.IsCompleted; } }

        public int time
        {
            get
            {
                if (!reply.IsCompleted || reply.IsFaulted || reply.Result.Status != System.Net.NetworkInformation.IPStatus.Success) return -1;
                return (int)reply.Result.RoundtripTime;
            }
        }

        public void DestroyPing() { }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
