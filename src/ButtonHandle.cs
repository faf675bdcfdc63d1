/*
 * Turns pointer events on an on-screen button into the player's left or right steering flag: press
 * and drag set the flag picked by type, and release or leaving the button clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHandle : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler,IDragHandler {

	public enum Type {left, right}
	public Type type;
	public void OnPointerDown(PointerEventData eventData)
	{
		if (type == Type.left) 
			Player.instance.left = true;
		if (type == Type.right)
			Player.instance.right = true;
	}
	/// <summary>
	/// Setting the flag again on every drag event restores it after OnPointerExit cleared it, as
	/// long as the same press continues.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
		if (type == Type.left) 
			Player.instance.left = true;
		if (type == Type.right)
			Player.instance.right = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (type == Type.left)
			Player.instance.left = false;
		if (type == Type.right)
			Player.instance.right = false;
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		if (type == Type.left)
			Player.instance.left = false;
		if (type == Type.right)
			Player.instance.right = false;
	}

}
