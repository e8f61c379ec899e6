// Stand-in for Cinemachine (Unity package): virtual cameras and target groups that hold their values; nothing moves
// a camera.
using System;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        [SerializeField] int priority = 10;
        [SerializeField] Transform follow;
        [SerializeField] Transform lookAt;

        public int Priority { get => priority; set => priority = value; }
        public Transform Follow { get => follow; set => follow = value; }
        public Transform LookAt { get => lookAt; set => lookAt = value; }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        // Appends the transform unless it is already a member, as the library does.
        public void AddMember(Transform t, float weight, float radius)
        {
            if (IndexOf(t) >= 0) return;
            var targets = m_Targets ?? new Target[0];
            Array.Resize(ref targets, targets.Length + 1);
            targets[targets.Length - 1] = new Target { target = t, weight = weight, radius = radius };
            m_Targets = targets;
        }

        public void RemoveMember(Transform t)
        {
            int index = IndexOf(t);
            if (index < 0) return;
            var targets = new Target[m_Targets.Length - 1];
            Array.Copy(m_Targets, 0, targets, 0, index);
            Array.Copy(m_Targets, index + 1, targets, index, m_Targets.Length - index - 1);
            m_Targets = targets;
        }

        int IndexOf(Transform t)
        {
            if (m_Targets == null) return -1;
            for (int i = 0; i < m_Targets.Length; i++)
                if (m_Targets[i].target == t) return i;
            return -1;
        }
    }
}
