using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The joystick. direction points from where the pointer went down to where it is dragged, and is
/// zero once it is released.
/// </summary>
public class ControlPannelScript : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public static ControlPannelScript instance;

    [HideInInspector] public Vector2 direction;
    private Vector2 pressPosition;

    void Awake()
    {
        instance = this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        direction = (eventData.position - pressPosition).normalized;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        direction = Vector2.zero;
    }
}
