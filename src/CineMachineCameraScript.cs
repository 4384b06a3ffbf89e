/*
 * Pulls the third-person follow camera farther back and higher as the player's hp grows, reading
 * GameInstance every frame.
 */
using Cinemachine;
using UnityEngine;

public class CineMachineCameraScript : MonoBehaviour
{
    private CinemachineVirtualCamera virtualCamera;
    private Cinemachine3rdPersonFollow f;
    public float maxVerticalArmLength = 60.0f;
    public float minVerticalArmLength = 30.0f;
    public float maxCameraDistance = 30.0f;
    public float minCameraDistance = 15.0f;

    void Start()
    {
        virtualCamera = GetComponent<CinemachineVirtualCamera>();
        f = virtualCamera.GetCinemachineComponent<Cinemachine3rdPersonFollow>();
    }

    // Update is called once per frame
    void Update()
    {
        if (null != GameInstance.instance)
        {
            // Mathf.Lerp clamps weight to 0..1, so hp above 2000 holds the maximum; with the
            // defaults, 1000 hp gives distance 22.5 and arm length 45.
            float weight = GameInstance.instance.currentHp / 2000.0f;
            f.CameraDistance = Mathf.Lerp(minCameraDistance, maxCameraDistance,  weight);
            f.VerticalArmLength = Mathf.Lerp(minVerticalArmLength, maxVerticalArmLength, weight);
        }
    }
}
