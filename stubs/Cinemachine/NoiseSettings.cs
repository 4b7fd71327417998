// Stands in for Unity: Cinemachine's NoiseSettings profile asset (Cinemachine is Unity's camera package).
using UnityEngine;

namespace Unity.Cinemachine
{
    public class NoiseSettings : ScriptableObject
    {
        public struct NoiseParams
        {
            public float Frequency;
            public float Amplitude;
            public bool Constant;
        }

        public struct TransformNoiseParams
        {
            public NoiseParams X;
            public NoiseParams Y;
            public NoiseParams Z;
        }

        public TransformNoiseParams[] PositionNoise = new TransformNoiseParams[0];
        public TransformNoiseParams[] OrientationNoise = new TransformNoiseParams[0];
    }
}
