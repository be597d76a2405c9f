// Stand-in for the GUI slide animator: from Awake the object waits off-screen; MoveIn slides it
// back to where the scene placed it, MoveOut slides it off-screen again, in a third of a second.
using UnityEngine;

public class GEAnim : MonoBehaviour
{
	static readonly Vector3 offScreen = new Vector3(0, 3000, 0);
	Vector3 home, target;

	void Awake()
	{
		home = transform.localPosition;
		target = home + offScreen;
		transform.localPosition = target;
	}

	public void MoveIn(eGUIMove move) => Slide(move, true);
	public void MoveOut(eGUIMove move) => Slide(move, false);

	void Slide(eGUIMove move, bool moveIn)
	{
		if (move != eGUIMove.Children) target = moveIn ? home : home + offScreen;
		if (move == eGUIMove.Self) return;
		foreach (Transform child in transform)
		{
			var anim = child.GetComponent<GEAnim>();
			if (anim != null) anim.Slide(eGUIMove.Self, moveIn);
		}
	}

	/// <summary>Moves in real frames, so a slide also runs while the game is paused.</summary>
	void Update()
	{
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, 9000 * Time.fixedDeltaTime);
	}
}
