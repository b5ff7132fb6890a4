// Stand-in for AVPro Video (a Unity-only video player): no decoding. OpenMedia reads an MP4's header (a file, or a
// URL from its server) for the size and duration; the next Update raises MetaDataReady and, when asked, starts
// "playing" (time follows the frames).
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType
    {
        AbsolutePathOrURL,
        RelativeToProjectFolder,
        RelativeToStreamingAssetsFolder,
        RelativeToDataFolder,
        RelativeToPersistentDataFolder
    }

    public enum ErrorCode
    {
        None,
        LoadFailed,
        DecodeFailed
    }

    public class MediaPath
    {
        public MediaPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class MediaPlayerEvent
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
            Stalled,
            Unstalled
        }

        private readonly List<Action<MediaPlayer, EventType, ErrorCode>> listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) => listeners.Add(call);
        public void Invoke(MediaPlayer mp, EventType type, ErrorCode code) => listeners.ToList().ForEach(l => l(mp, type, code));
    }

    public interface IMediaInfo
    {
        int GetVideoWidth();
        int GetVideoHeight();
        double GetDuration();
    }

    public interface IMediaControl
    {
        bool IsPlaying();
        double GetCurrentTime();
        void Seek(double time);
    }

    public class MediaPlayer : MonoBehaviour, IMediaInfo, IMediaControl
    {
        private int width;
        private int height;
        private double duration;
        private double currentTime;
        private bool playing;
        private bool opened;
        private bool metaDataSent;
        private bool autoPlay;

        public bool AudioMuted { get; set; }
        public float AudioVolume { get; set; } = 1;
        public MediaPath MediaPath { get; private set; }
        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaInfo Info => this;
        public IMediaControl Control => this;

        public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay = true)
        {
            MediaPath = new MediaPath(path);
            opened = true;
            metaDataSent = false;
            this.autoPlay = autoPlay;
            playing = false;
            currentTime = 0;
            (width, height, duration) = ReadMp4Header(path);
            return true;
        }

        public void Play() => playing = opened;
        public void Pause() => playing = false;

        public void Stop()
        {
            playing = false;
            currentTime = 0;
        }

        public int GetVideoWidth() => width;
        public int GetVideoHeight() => height;
        public double GetDuration() => duration;
        public bool IsPlaying() => playing;
        public double GetCurrentTime() => currentTime;
        public void Seek(double time) => currentTime = Math.Clamp(time, 0, duration);

        private void Update()
        {
            if (!opened) return;
            if (!metaDataSent)
            {
                metaDataSent = true;
                if (duration <= 0)
                {
                    Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                    return;
                }
                Events.Invoke(this, MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
                if (autoPlay) playing = true;
                return;
            }
            if (!playing) return;
            currentTime += Time.deltaTime;
            if (currentTime >= duration)
            {
                playing = false;
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }

        /// <summary>Size from the first track header with a size, duration from the movie header (mvhd).</summary>
        private static (int, int, double) ReadMp4Header(string path)
        {
            byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : Download(path);
            if (data == null) return (0, 0, 0);
            int w = 0, h = 0;
            double seconds = 0;
            void Walk(int start, int end)
            {
                for (int pos = start; pos + 8 <= end;)
                {
                    long size = ReadUInt32(data, pos);
                    string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (size < 8 || pos + size > end) return;
                    int body = pos + 8;
                    if (type == "moov" || type == "trak") Walk(body, (int)(pos + size));
                    else if (type == "mvhd")
                    {
                        bool v1 = data[body] == 1;
                        long timescale = ReadUInt32(data, body + (v1 ? 20 : 12));
                        double length = v1 ? (double)((ReadUInt32(data, body + 24) << 32) | ReadUInt32(data, body + 28)) : ReadUInt32(data, body + 16);
                        if (timescale > 0) seconds = length / timescale;
                    }
                    else if (type == "tkhd" && w == 0)
                    {
                        int sizeAt = (int)(pos + size) - 8;
                        w = (int)(ReadUInt32(data, sizeAt) >> 16);
                        h = (int)(ReadUInt32(data, sizeAt + 4) >> 16);
                    }
                    pos += (int)size;
                }
            }
            Walk(0, data.Length);
            return (w, h, seconds);
        }

        private static byte[] Download(string url)
        {
            if (url == null || !url.StartsWith("http")) return null;
            try
            {
                using var http = new HttpClient();
                return http.GetByteArrayAsync(url).Result;
            }
            catch (Exception) { return null; }
        }

        private static long ReadUInt32(byte[] d, int i) => ((long)d[i] << 24) | ((long)d[i + 1] << 16) | ((long)d[i + 2] << 8) | d[i + 3];
    }

    /// <summary>Shows a MediaPlayer's picture on a canvas (nothing is drawn here).</summary>
    public class DisplayUGUI : Graphic { }
}

namespace RenderHeads.Media.AVProMovieCapture
{
    /// <summary>Capture of the screen to a movie file: there is no screen here; it keeps the capture state and time,
    /// and names the file (under its output folder) when the capture stops.</summary>
    public class CaptureBase : MonoBehaviour
    {
        public string OutputFolderPath { get; set; } = "Captures";
        public string LastFilePath { get; private set; }

        private bool capturing;

        public bool StartCapture()
        {
            capturing = true;
            return true;
        }

        public void StopCapture()
        {
            if (capturing) LastFilePath = Path.GetFullPath(Path.Combine(OutputFolderPath, $"MovieCapture_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.mp4"));
            capturing = false;
        }
    }
}
