// Stands in for Unity: VideoPlayer (play state and time as data; no video is decoded).
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public double time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
