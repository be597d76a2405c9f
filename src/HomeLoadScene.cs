/*
 * Initializes ads, waits one second, creates a top-centered banner and stores its id in Data, then
 * loads Home half a second later.
 */
using UnityEngine;
using System.Collections;

public class HomeLoadScene : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine (initGame ());
	}

	IEnumerator initGame ()
	{
		UM_AdManager.Init ();
		yield return new WaitForSeconds (1f);
		Data.AdsBannerId = UM_AdManager.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.BANNER);
		yield return new WaitForSeconds (0.5f);
		SceneJump ();
	}

	void SceneJump ()
	{
		Application.LoadLevel ("Home");
	}
}
