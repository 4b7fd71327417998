// Stands in for Unity: VideoPlayer (time as data; no video is decoded).
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public double time { get; set; }

        public void Play()
        {
        }
    }
}
