/*
 * A support box that heals. After the use delay it spawns a restore effect under the player,
 * restores hp, refreshes the level panel so the new health shows, and then recycles.
 */
using UnityEngine;

public class BoxSun : BoxSupport {
	public GameObject effectRestore;
	public int hp = 50;
	
	public override void UseCompleted() {
		showEffectRestore();
		PlayerManager.Instance.restoreHP(hp);
		LevelManager.Instance.UpdatePanel();
		gameObject.Recycle();
	}
	
	protected virtual void showEffectRestore() {
		effectRestore.Spawn(PlayerManager.Instance.transform, new Vector3(0, 0, 0), Quaternion.identity);
	}
}
