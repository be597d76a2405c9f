/*
 * Spawns the pickup effect at the coin's own position under the effect parent, not on the player.
 */
using UnityEngine;

public class Coin : Item {
	protected override void showEffect()
	{
		effectPrefab.Spawn(LevelManager.Instance.effectParent, gameObject.transform.position, Quaternion.identity);
	}
}
