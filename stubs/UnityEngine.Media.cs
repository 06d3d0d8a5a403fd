// Stand-in for the Unity engine (part): audio, animator, particles, textures and sprites, image
// effects, WWW (a real HTTP GET), events, the video player, and the namespaces that the scripts
// name in a using line without calling anything from them.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public int playCount;
        public void Play() => playCount++;
    }

    public struct AnimatorStateInfo { public float length, normalizedTime; }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) => lastTrigger = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => default;
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool enableEmission;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest) { }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    /// <summary>A real HTTP GET, waited on as a yield instruction.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> m_Request;

        public WWW(string url) { m_Request = s_Http.GetByteArrayAsync(url); }

        public override bool keepWaiting => !m_Request.IsCompleted;
        public byte[] bytes => m_Request.IsCompletedSuccessfully ? m_Request.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error => m_Request.IsFaulted ? m_Request.Exception.GetBaseException().Message : m_Request.IsCanceled ? "timed out" : null;

        /// <summary>A texture with the PNG's width and height (read from its header).</summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(8, 8);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void Invoke() { foreach (var call in m_Listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.Video
{
    /// <summary>Play fetches url over HTTP; prepareCompleted is raised once the video has arrived,
    /// and nothing on an error.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public RenderTexture targetTexture;
        public string url;
        WWW m_Download;

        public void Play() => m_Download = new WWW(url);

        void Update()
        {
            if (m_Download == null || m_Download.keepWaiting) return;
            bool arrived = m_Download.bytes.Length > 0;
            m_Download = null;
            if (arrived) prepareCompleted?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement { public static class SceneManager { } }
namespace UnityEngine.Networking { public class UnityWebRequest { } }
