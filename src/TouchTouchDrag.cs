/*
 * Turns continuous dragging into periodic SetCatTouch calls on the linked CatPopup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class TouchTouchDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public  CatPopup    _popup;
    int _dragcount;
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
		// The count carries over between drags. Six events increment it, and the seventh fires and
		// resets it to zero.
		if (_popup != null && _dragcount > 5)
		{
			_popup.SetCatTouch();
			_dragcount = 0;
		}
		else
		{
			_dragcount++;
		}
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

}
