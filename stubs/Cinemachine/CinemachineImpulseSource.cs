// Stands in for Unity: Cinemachine's CinemachineImpulseSource; impulses are counted, not felt (Cinemachine is Unity's camera package).
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        // Stand-in count of the impulses that would have been sent to listeners.
        public int ImpulseCount;

        public void GenerateImpulse()
        {
            ImpulseCount++;
        }
    }
}
