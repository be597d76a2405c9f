/*
 * Shows one entry of pageContent at a time, stepped by the previous and next buttons. Their
 * release handlers are attached only while the component is enabled.
 */
using UnityEngine;

public class PageControl: MonoBehaviour
{
	#region Editor Parameter & Internal Fields

	public tk2dUIItem previousBtn;
	public tk2dUIItem nextBtn;
	public int startContent = 1;
	public GameObject[] pageContent;

	private int contentIndex;
	
	#endregion

	#region Public Methods

	private void Start ()
	{
		// startContent counts from one, so the default of 1 opens index 0.
		contentIndex = startContent - 1;
		PageChange();
	}

	private void OnEnable()
	{
		previousBtn.OnRelease += PreviousButtonPress;
		nextBtn.OnRelease += NextButtonPress;
	}
	
	private void OnDisable()
	{
		previousBtn.OnRelease -= PreviousButtonPress;
		nextBtn.OnRelease -= NextButtonPress;
	}
	
	private void PreviousButtonPress()
	{
		contentIndex--;
		PageChange();
	}
	
	private void NextButtonPress()
	{
		contentIndex++;
		PageChange ();
	}
	
	private void PageChange()
	{
		// The next button is hidden on the last page and the previous button on the first, which
		// keeps contentIndex inside the array.
		nextBtn.gameObject.SetActive(contentIndex < pageContent.Length-1 ? true : false);
		previousBtn.gameObject.SetActive(contentIndex > 0 ? true : false);

		for (int i=0; i< pageContent.Length; i++)
		{
			pageContent[i].SetActive(false);
		}
		
		pageContent[contentIndex].SetActive(true);
	}
	
	#endregion
}
