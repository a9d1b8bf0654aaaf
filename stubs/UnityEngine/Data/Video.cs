// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer (no decoder: it reports state only; frameCount
// and frameRate stay 0) and UnityEngine.Networking (only imported by the program).
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public double time { get; set; }
        public ulong frameCount { get; private set; }
        public float frameRate { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }

        /// <summary>Fires prepareCompleted on the next frame.</summary>
        public void Prepare()
        {
            EngineHost.Loop.Post(() =>
            {
                if (this == null || isPrepared) return;
                isPrepared = true;
                if (prepareCompleted != null) prepareCompleted(this);
            });
        }

        public void Play() { if (!isPrepared) Prepare(); isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; isPrepared = false; time = 0; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The program imports this namespace and calls nothing in it.</summary>
    public class UnityWebRequest { }
}
