// Stand-in for the engine's object model: Object, GameObject, Component, Transform and
// MonoBehaviour, with only the members the game scripts use.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		internal virtual bool IsDestroyed => destroyed;

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.IsDestroyed, bn = b is null || b.IsDestroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.IsDestroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
	}

	public sealed class GameObject : Object
	{
		static int count;
		internal readonly int id = ++count;
		internal readonly List<Component> components = new List<Component>();
		internal bool visible;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			Engine.Changed(this, was);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			if (activeInHierarchy) Engine.ActivateComponents(this);
			return c;
		}

		/// <summary>The first component of type T, derived types included.</summary>
		public T GetComponent<T>() where T : class
		{
			foreach (var c in components) if (c is T t) return t;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		internal override bool IsDestroyed => destroyed || go is null || go.destroyed;

		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Collider collider => GetComponent<Collider>();
	}

	/// <summary>Position, scale and parent; no rotation maths (rotation is only stored).</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		internal Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Vector3 position
		{
			get => parentT is null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
			set
			{
				if (parentT is null) { localPosition = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? d.z : d.z / s.z);
			}
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => parentT;
			set
			{
				bool was = go.activeInHierarchy;
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
				Engine.Changed(go, was);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, isEnabled, started;

		/// <summary>Calls the method by name after the given scaled seconds.</summary>
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Time.now + time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(c => ReferenceEquals(c.owner, this));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => ReferenceEquals(c.owner, this) && c.method == methodName);
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(c => ReferenceEquals(c.owner, this) && c.method == methodName);
		/// <summary>
		/// This returns nothing, unlike Unity, whose StartCoroutine returns a Coroutine that
		/// another coroutine can yield on to wait for it.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}
}
