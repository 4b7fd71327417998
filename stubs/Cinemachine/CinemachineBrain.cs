// Stands in for Unity: Cinemachine's CinemachineBrain, which puts the live CinemachineCamera's lens and pose on the Camera, at its Follow target on x and y (Cinemachine is Unity's camera package).
using UnityEngine;

namespace Unity.Cinemachine
{
    public struct CinemachineBlendDefinition
    {
        public enum Styles { Cut, EaseInOut }

        public Styles Style;
        public float Time;

        public CinemachineBlendDefinition(Styles style, float time)
        {
            Style = style;
            Time = time;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Styles.EaseInOut, 2f);

        public Camera OutputCamera => GetComponent<Camera>();

        // Blends are not modelled: the most recently enabled active camera is live at once.
        public CinemachineCamera ActiveVirtualCamera
        {
            get
            {
                for (int i = CinemachineCamera.Enabled.Count - 1; i >= 0; i--)
                {
                    var cam = CinemachineCamera.Enabled[i];
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        private void LateUpdate()
        {
            var live = ActiveVirtualCamera;
            var output = OutputCamera;
            if (live == null || output == null)
            {
                return;
            }
            output.transform.position = live.transform.position;
            if (live.Follow != null)
            {
                Vector3 target = FollowPosition(live.Follow);
                output.transform.position = new Vector3(target.x, target.y, output.transform.position.z);
            }
            output.transform.rotation = live.transform.rotation;
            output.orthographicSize = live.Lens.OrthographicSize;
        }

        // A target group is followed at its members' weight-averaged position.
        private static Vector3 FollowPosition(Transform follow)
        {
            var group = follow.GetComponent<CinemachineTargetGroup>();
            if (group == null)
            {
                return follow.position;
            }
            Vector3 sum = Vector3.zero;
            float weights = 0f;
            foreach (var target in group.Targets)
            {
                if (target.Object != null && target.Weight > 0f)
                {
                    sum += target.Object.position * target.Weight;
                    weights += target.Weight;
                }
            }
            return weights > 0f ? sum * (1f / weights) : follow.position;
        }
    }
}
