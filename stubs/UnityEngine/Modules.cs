// Stand-in for the Unity engine (not rebuilt): UI, UIElements, Video, Networking and the namespaces the scripts import.
using System.Text;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
    }

    public class Button : Behaviour { }

    public class RectMask2D : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UIElements
{
    public enum DisplayStyle
    {
        Flex,
        None
    }

    public class IStyle
    {
        public DisplayStyle display { get; set; }
    }

    public class VisualElement
    {
        private readonly List<VisualElement> children = new List<VisualElement>();

        public string name { get; set; } = "";
        public IStyle style { get; } = new IStyle();

        public void Add(VisualElement child) => children.Add(child);

        /// <summary>The first descendant of type T with the name (any name when null).</summary>
        public T Q<T>(string name = null) where T : VisualElement
        {
            foreach (VisualElement child in children)
            {
                if (child is T t && (name == null || child.name == name)) return t;
                T found = child.Q<T>(name);
                if (found != null) return found;
            }
            return null;
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>Decodes nothing: keeps the url and play state; prepareCompleted is raised when Play finds the file.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (string.IsNullOrEmpty(url)) return;
            isPlaying = true;
            prepareCompleted?.Invoke(this);
        }

        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; protected set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        /// <summary>Called with the whole body when the request is done.</summary>
        public virtual void ReceiveData(byte[] body) => data = body;
    }

    /// <summary>Decodes a 16-bit PCM WAV body into an AudioClip.</summary>
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            this.url = url;
        }

        public string url { get; }
        public AudioClip audioClip { get; private set; }

        public override void ReceiveData(byte[] body)
        {
            base.ReceiveData(body);
            int channels = BitConverter.ToInt16(body, 22);
            int frequency = BitConverter.ToInt32(body, 24);
            int pos = 12;
            while (pos + 8 <= body.Length && Encoding.ASCII.GetString(body, pos, 4) != "data")
            {
                pos += 8 + BitConverter.ToInt32(body, pos + 4);
            }
            int size = Math.Min(BitConverter.ToInt32(body, pos + 4), body.Length - pos - 8);
            int samples = size / 2 / channels;
            var pcm = new float[samples * channels];
            for (int i = 0; i < pcm.Length; i++) pcm[i] = BitConverter.ToInt16(body, pos + 8 + i * 2) / 32768f;
            audioClip = AudioClip.Create(Path.GetFileNameWithoutExtension(url), samples, channels, frequency, false);
            audioClip.SetData(pcm, 0);
        }
    }

    public class UnityWebRequest
    {
        public string url { get; set; }
        public string method { get; set; }
        public long responseCode { get; set; }
        public DownloadHandler downloadHandler { get; set; }
    }
}

namespace UnityEngine.Profiling { internal static class Namespace { } }

namespace UnityEngine.Serialization { internal static class Namespace { } }
