// Stands in for Unity: PlayableDirector (a timeline's length only; nothing is played).
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        // Read-only in Unity (taken from the timeline asset); settable here so a scene can give its length.
        public double duration { get; set; }
    }
}
