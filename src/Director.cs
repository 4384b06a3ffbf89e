using Cinemachine;
using UnityEngine;

/// <summary>
/// The shop camera. The follow camera's distance is driven every frame by CineMachineCameraScript,
/// so the near view is a virtual camera of its own, switched on while the shop is open.
/// </summary>
public class Director : MonoBehaviour
{
    public static Director instance;

    public CinemachineVirtualCamera nearCamera;

    void Awake()
    {
        instance = this;
    }

    public void NearToTuoluo()
    {
        nearCamera.gameObject.SetActive(true);
    }

    public void FarFromTuoluo()
    {
        nearCamera.gameObject.SetActive(false);
    }
}
