/*
 * Adds transforms to a Cinemachine target group with a fixed weight of 2 and the inspector radius.
 */
using Unity.Cinemachine;
using UnityEngine;

public class CameraTargetGroupManager : MonoBehaviour
{
    [SerializeField] private CinemachineTargetGroup targetGroup;
    [Range(0,5)]
    [SerializeField] private float targetRadius;

    public void AddTarget(Transform target)
    {
        targetGroup.AddMember(target, 2f, targetRadius);
    }
}
