// Stands in for Unity: Cinemachine's CinemachineTargetGroup member list (Cinemachine is Unity's camera package).
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cinemachine
{
    /// <summary>
    /// Keeps the member list only. No group bounds are computed, unlike Cinemachine.
    /// </summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        public class Target
        {
            public Transform Object;
            public float Weight = 1f;
            public float Radius = 0.5f;
        }

        public List<Target> Targets = new List<Target>();

        public void AddMember(Transform t, float weight, float radius)
        {
            Targets.Add(new Target { Object = t, Weight = weight, Radius = radius });
        }

        public void RemoveMember(Transform t)
        {
            int index = FindMember(t);
            if (index >= 0)
            {
                Targets.RemoveAt(index);
            }
        }

        public int FindMember(Transform t)
        {
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i].Object == t)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
