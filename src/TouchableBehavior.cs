/*
 * Turns Unity pointer events into overridable hooks for a first click, later clicks, a long press,
 * drag-in while the button is held, hover and release. Subclasses override the empty virtual
 * methods. By default the second-click and second-drag hooks fall back to the first ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchableBehavior : MonoBehaviour , IPointerClickHandler,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler,IPointerUpHandler {

	public bool MouseDown;
	public bool KeepMouseDown;
	public float DownTime;
	public bool IsClickedOnce;	

	void Update()
	{
		if(MouseDown)
		{
			DownTime += Time.deltaTime;

			// A press held past 0.3 s counts as a long press, around the 19th frame at 60 fps.
			// EndMouseDown runs first, so the long press fires once per press.
			if(DownTime > 0.3f)
			{
				EndMouseDown();
				OnLongClickEvent();
			}
		}
	}

	public void OnPointerClick(PointerEventData e)
	{
		// Nothing in this class clears IsClickedOnce, so every click after the first goes to
		// OnClick2ndEvent.
		if(IsClickedOnce)
		{
			OnClick2ndEvent();
		}
		else
		{
			IsClickedOnce = true;
			OnClickEvent();
		}
	}

	public void OnPointerDown(PointerEventData e)
	{
		MouseDown = true;
		KeepMouseDown = true;
	}

	public void OnPointerUp(PointerEventData e)
	{
		EndMouseDown();
		OnMouseUpEvent();
		KeepMouseDown = false;
	}

	public void OnPointerEnter(PointerEventData e)
	{
		if(Input.GetMouseButton(0))
		{
			if(IsClickedOnce)
				OnDragIn2ndEvent();
			else if(!GameData.TouchDevice)
				OnDragInEvent();
		}
		else
		{
			OnMouseOnEvent();
		}
	}

	public void OnPointerExit(PointerEventData e)
	{
		OnMouseOutEvent();

		EndMouseDown();
		KeepMouseDown = false;
	}

	void EndMouseDown()
	{
		MouseDown = false;
		DownTime = 0;
	}

	public virtual void OnClickEvent()
	{

	}

	public virtual void OnClick2ndEvent()
	{
		OnClickEvent();
		
	}

	public virtual void OnLongClickEvent()
	{

	}

	public virtual void OnDragInEvent()
	{

	}

	public virtual void OnDragIn2ndEvent(){
		OnDragInEvent();
	}

	public virtual void OnMouseOnEvent()
	{

	}

	public virtual void OnMouseOutEvent()
	{

	}

	public virtual void OnMouseUpEvent()
	{

	}

	public virtual void OnSelectedEvent(bool IsSelected)
	{

	}


}
