using UnityEngine;
using UnityEngine.EventSystems;

//джойстик наводки: смещение от центра картинки
public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private Vector2 inputVector;//смещение -1..1

    public void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    /// <summary>
    /// The offset from the image's centre in halves of its size, clamped to length 1.
    /// </summary>
    public void OnDrag(PointerEventData ped)
    {
        RectTransform back = GetComponent<RectTransform>();
        Vector2 pos = ped.position - (Vector2)back.position;
        inputVector = new Vector2(pos.x / (back.rect.width / 2.0f), pos.y / (back.rect.height / 2.0f));
        inputVector = inputVector.magnitude > 1 ? inputVector.normalized : inputVector;
    }

    public void OnPointerUp(PointerEventData ped)
    {
        inputVector = new Vector2(0, 0);
    }

    public float Horizontal()
    {
        return inputVector.x;
    }

    public float Vertical()
    {
        return inputVector.y;
    }
}
