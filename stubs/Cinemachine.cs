// Stand-in for Cinemachine: virtual cameras that hold their body components and an impulse source
// that counts its impulses. No camera is driven.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase { }

    public class Cinemachine3rdPersonFollow : CinemachineComponentBase
    {
        public float CameraDistance = 2, VerticalArmLength = 0.4f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        readonly List<CinemachineComponentBase> parts = new List<CinemachineComponentBase>();
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => parts.OfType<T>().FirstOrDefault();
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            T part = new T();
            parts.Add(part);
            return part;
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public int impulseCount;
        public void GenerateImpulse() => impulseCount++;
    }
}
