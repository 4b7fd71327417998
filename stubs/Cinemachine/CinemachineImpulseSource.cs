// Stands in for Unity: Cinemachine's CinemachineImpulseSource; impulses are recorded, not felt (Cinemachine is Unity's camera package).
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public Vector3 DefaultVelocity = Vector3.down;

        // Stand-in record of what would have been sent to listeners.
        public int ImpulseCount;
        public Vector3 LastImpulseVelocity;

        public void GenerateImpulse()
        {
            ImpulseCount++;
            LastImpulseVelocity = DefaultVelocity;
        }
    }
}
