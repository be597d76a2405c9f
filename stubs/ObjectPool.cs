// Stand-in for the prefab pool plug-in: the Spawn, Recycle, CreatePool, CountPooled,
// CountSpawned and DestroyAll extension methods.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, List<GameObject>> spawned = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	public static void CreatePool<T>(this T prefab) where T : Component => Pool(prefab.gameObject);

	static List<GameObject> Pool(GameObject prefab)
	{
		if (!pooled.ContainsKey(prefab)) { pooled[prefab] = new List<GameObject>(); spawned[prefab] = new List<GameObject>(); }
		return pooled[prefab];
	}

	public static T Spawn<T>(this T prefab, Transform parent, Vector3 localPosition, Quaternion rotation) where T : Component =>
		prefab.gameObject.Spawn(parent, localPosition, rotation).GetComponent<T>();

	/// <summary>Reuses a recycled copy or instantiates one, then parents, places and activates it.</summary>
	public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 localPosition, Quaternion rotation)
	{
		var pool = Pool(prefab);
		pool.RemoveAll(o => o == null);
		GameObject obj;
		if (pool.Count > 0) { obj = pool[0]; pool.RemoveAt(0); }
		else { obj = Object.Instantiate(prefab); prefabOf[obj] = prefab; }
		spawned[prefab].Add(obj);
		obj.transform.parent = parent;
		obj.transform.localPosition = localPosition;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component => obj.gameObject.Recycle();

	/// <summary>Deactivates a copy back into its pool; an object from no pool is destroyed.</summary>
	public static void Recycle(this GameObject obj)
	{
		if (!prefabOf.TryGetValue(obj, out var prefab)) { Object.Destroy(obj); return; }
		if (!spawned[prefab].Remove(obj)) return;
		pooled[prefab].Add(obj);
		obj.SetActive(false);
	}

	public static int CountPooled(this GameObject prefab) { Pool(prefab).RemoveAll(o => o == null); return pooled[prefab].Count; }
	public static int CountSpawned(this GameObject prefab) { Pool(prefab); spawned[prefab].RemoveAll(o => o == null); return spawned[prefab].Count; }

	public static void DestroyAll<T>(this T prefab) where T : Component
	{
		var pool = Pool(prefab.gameObject);
		foreach (var o in pool.ToArray()) Object.Destroy(o);
		foreach (var o in spawned[prefab.gameObject].ToArray()) Object.Destroy(o);
		pool.Clear();
		spawned[prefab.gameObject].Clear();
	}
}
