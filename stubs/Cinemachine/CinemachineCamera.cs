// Stands in for Unity: Cinemachine's CinemachineCamera, its LensSettings and the pipeline stages (Cinemachine is Unity's camera package).
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cinemachine
{
    public static class CinemachineCore
    {
        /// <summary>
        /// Only Body, Aim and Noise exist in this stub; Cinemachine's Stage enum also has Finalize.
        /// </summary>
        public enum Stage { Body, Aim, Noise }
    }

    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;

        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public abstract CinemachineCore.Stage Stage { get; }
    }

    public class CinemachineCamera : MonoBehaviour
    {
        // Enabled cameras, most recently enabled last; the brain shows the last one (no Priority in use).
        internal static readonly List<CinemachineCamera> Enabled = new List<CinemachineCamera>();

        static CinemachineCamera()
        {
            Engine.ResetDone += () => Enabled.Clear();
        }

        public LensSettings Lens = LensSettings.Default;
        public Transform Follow;

        public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
        {
            foreach (var component in GetComponents<CinemachineComponentBase>())
            {
                if (component.Stage == stage)
                {
                    return component;
                }
            }
            return null;
        }

        private void OnEnable()
        {
            Enabled.Remove(this);
            Enabled.Add(this);
        }

        private void OnDisable()
        {
            Enabled.Remove(this);
        }
    }
}
