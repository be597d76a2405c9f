/*
 * showPopup activates the object and moves the icon in. A coroutine then moves the icon out after
 * duration seconds and leaves the object active.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NewHighPopup: MonoBehaviour
{
	public GEAnim icon;
	
	public float duration = 2.0f;
	
	public void showPopup()
	{
		gameObject.SetActive(true);
		
		icon.MoveIn(eGUIMove.Self);
		
		StartCoroutine(hidePopup(duration));
	}
	
	IEnumerator hidePopup(float duration)
	{
		yield return new WaitForSeconds(duration);
		
		icon.MoveOut(eGUIMove.Self);
	}
}
