/*
 * Shows the tabContent entry that matches the selected tab. TabChange hides every entry first,
 * then activates the one at the group's SelectedIndex.
 */
using UnityEngine;

public class TabControl: MonoBehaviour
{
	#region Editor Parameter & Internal Fields

	public tk2dUIToggleButtonGroup tabButton;
	public GameObject[] tabContent;
	
	#endregion
	
	#region Public Methods

	private void Start ()
	{
		tabContent[tabButton.SelectedIndex].SetActive(true);
	}
	
	public void TabChange()
	{
		for (int i=0; i< tabContent.Length; i++)
		{
			tabContent[i].SetActive(false);
		}
		tabContent[tabButton.SelectedIndex].SetActive(true);
	}
	
	#endregion
}
