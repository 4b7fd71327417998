// Stands in for Unity: Cinemachine's CinemachineBrain, which puts the live CinemachineCamera's lens and pose on the Camera (Cinemachine is Unity's camera package).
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
            output.transform.rotation = live.transform.rotation;
            output.orthographicSize = live.Lens.OrthographicSize;
        }
    }
}
