// Stands in for Unity: Animator and its controller/clip data; parameters are stored and no
// transitions run: a state whose clip has played through leaves for the default state, telling its
// StateMachineBehaviours.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private string playedState;
        private float playedTime;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Stub-only: the state last passed to Play, or null.
        public string CurrentStateName => playedState;

        // Without a Play, the controller's first clip stands for the default state.
        private string StateName
        {
            get
            {
                if (playedState != null)
                    return playedState;
                var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
                return clips != null && clips.Length > 0 && clips[0] != null ? clips[0].name : null;
            }
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string previous = StateName;
            if (!float.IsNegativeInfinity(normalizedTime))
                playedTime = normalizedTime;
            else if (stateName != playedState)
                playedTime = 0f;
            playedState = stateName;
            if (previous != stateName)
            {
                Notify(previous, false);
                Notify(stateName, true);
            }
        }

        private void OnEnable()
        {
            playedState = null;
            playedTime = 0f;
            Notify(StateName, true);
        }

        private void Update()
        {
            AnimationClip clip = FindClip(StateName);
            if (clip == null || clip.length <= 0f)
                return;
            playedTime += Time.deltaTime * speed / clip.length;
            if (playedTime < 1f)
                return;
            string finished = StateName;
            playedState = null;
            playedTime = 0f;
            Notify(finished, false);
            if (isActiveAndEnabled)
                Notify(StateName, true);
        }

        private void Notify(string stateName, bool enter)
        {
            if (stateName == null || runtimeAnimatorController == null || !runtimeAnimatorController.behaviours.TryGetValue(stateName, out var list))
                return;
            foreach (var behaviour in list)
            {
                if (enter)
                    behaviour.OnStateEnter(this, default, 0);
                else
                    behaviour.OnStateExit(this, default, 0);
            }
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = FindClip(StateName);
            return clip != null ? new[] { new AnimatorClipInfo(clip) } : new AnimatorClipInfo[0];
        }

        private AnimationClip FindClip(string stateName)
        {
            if (stateName == null || runtimeAnimatorController == null || runtimeAnimatorController.animationClips == null)
                return null;
            foreach (var clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && clip.name == stateName)
                    return clip;
            }
            return null;
        }
    }

    // What a StateMachineBehaviour is told about the state; the scripts read none of it.
    public struct AnimatorStateInfo
    {
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
    }

    public class RuntimeAnimatorController : Object
    {
        // Stub-only constructor: Unity builds controllers in the editor.
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips ?? new AnimationClip[0];
        }

        public AnimationClip[] animationClips { get; }

        // Stub-only: the StateMachineBehaviours on each state, as the controller asset holds them.
        public readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
    }

    public class AnimationClip : Object
    {
        // Settable here (stub-only); Unity derives it from the clip's curves.
        public float length { get; set; }
    }
}
