// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer (no decoder: a prepared clip reports 300 frames at
// 30 fps, and time runs with game time while playing, stopping at the end) and UnityEngine.Networking (only imported
// by the program).
namespace UnityEngine.Video
{
    public enum VideoSource { Url = 1 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public RenderTexture targetTexture { get; }
        const ulong ClipFrames = 300;
        const float ClipRate = 30f;
        double _time;
        float _playedFrom = -1;   // Time.time when play (re)started; -1 when not playing

        /// <summary>Seconds into the clip: grows with game time while playing, up to the clip's end.</summary>
        public double time
        {
            get
            {
                if (_playedFrom < 0) return _time;
                double length = frameRate > 0 ? frameCount / frameRate : 0;
                double t = _time + (Time.time - _playedFrom);
                if (isLooping && length > 0) return t % length;
                return t < length ? t : length;
            }
        }
        public ulong frameCount { get; private set; }
        public float frameRate { get; private set; }
        public bool isPlaying { get { return _playedFrom >= 0 && (isLooping || time < frameCount / frameRate); } }
        public bool isPrepared { get; private set; }
        public bool isLooping { get; }

        /// <summary>Fires prepareCompleted on the next frame.</summary>
        public void Prepare()
        {
            EngineHost.Loop.Post(() =>
            {
                if (this == null || isPrepared) return;
                isPrepared = true;
                frameCount = ClipFrames;
                frameRate = ClipRate;
                if (prepareCompleted != null) prepareCompleted(this);
            });
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            if (isPlaying) return;
            _time = time;
            if (frameRate > 0 && _time >= frameCount / frameRate) _time = 0;
            _playedFrom = Time.time;
        }
        public void Pause() { _time = time; _playedFrom = -1; }
        public void Stop() { _playedFrom = -1; isPrepared = false; _time = 0; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The program imports this namespace and calls nothing in it.</summary>
    public class UnityWebRequest { }
}
