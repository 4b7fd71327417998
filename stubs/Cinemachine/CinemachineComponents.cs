// Stands in for Unity: Cinemachine's composer, group framing and noise components, kept as plain settings (Cinemachine is Unity's camera package).
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachinePositionComposer : CinemachineComponentBase
    {
        public Vector3 Damping = Vector3.one;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;
    }

    public class CinemachineRotationComposer : CinemachineComponentBase
    {
        public Vector2 Damping = new Vector2(0.5f, 0.5f);

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public NoiseSettings NoiseProfile;
        public float AmplitudeGain = 1f;
        public float FrequencyGain = 1f;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Noise;
    }

    /// <summary>
    /// Nothing here reads these settings, so unlike Cinemachine the lens is never resized to frame
    /// the group.
    /// </summary>
    public class CinemachineGroupFraming : MonoBehaviour
    {
        public float FramingSize = 0.8f;
        public float Damping = 2f;
        public Vector2 OrthoSizeRange = new Vector2(1f, 1000f);
    }
}
