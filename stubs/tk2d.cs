// Stand-in for the 2D sprite/UI toolkit: sprite animation clips, text meshes, sliced sprites, tile
// maps and UI items with toggles. Nothing is drawn; clips only keep time.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData { }

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 10;
	public int frames = 1;
	/// <summary>A loop clip never ends; a once clip calls AnimationCompleted when it ends.</summary>
	public bool loop;
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	tk2dSpriteAnimationClip clip;
	float clipTime;
	bool playing;

	/// <summary>Restarts the current clip, or the library's first.</summary>
	public void Play()
	{
		clip = clip ?? (Library?.clips.Length > 0 ? Library.clips[0] : null);
		clipTime = 0;
		playing = clip != null;
	}

	public void Play(string name)
	{
		var c = Library == null ? null : Array.Find(Library.clips, x => x.name == name);
		if (c == null) { Debug.LogWarning("tk2dSpriteAnimator: no clip " + name + " on " + gameObject.name); return; }
		clip = c;
		Play();
	}

	public void Stop() => playing = false;
	public void StopAndResetFrame() { playing = false; clipTime = 0; }

	void Update()
	{
		if (!playing || clip.loop) return;
		clipTime += Time.deltaTime;
		if (clipTime < clip.frames / clip.fps) return;
		playing = false;
		AnimationCompleted?.Invoke(this, clip);
	}
}

public class tk2dTextMesh : Renderer
{
	public string text = "";
}

public class tk2dSlicedSprite : Renderer
{
	public Vector2 dimensions;
}

public class tk2dTileMap : MonoBehaviour, tk2dRuntime.ISpriteCollectionForceBuild
{
	public int width = 1, height = 1;
	public Vector2 tileSize = new Vector2(100, 100);
	public tk2dSpriteCollectionData spriteCollection;

	public bool UsesSpriteCollection(tk2dSpriteCollectionData data) => spriteCollection == data;

	/// <summary>Fits the map's BoxCollider2D to its tiles, from its bottom-left corner.</summary>
	public void ForceBuild()
	{
		var box = GetComponent<BoxCollider2D>();
		box.size = new Vector2(width * tileSize.x, height * tileSize.y);
		box.offset = box.size / 2;
	}
}

/// <summary>The UI camera: clicks reach only items on its raycast layers.</summary>
public class tk2dUICamera : MonoBehaviour
{
	public LayerMask raycastLayerMask = -1;
}

public class tk2dUIItem : MonoBehaviour
{
	public bool IsPressed { get; private set; }
	public event Action OnDown, OnUp, OnClick, OnRelease;

	/// <summary>A touch: pressed for one frame, then released with OnUp, OnClick and OnRelease.
	/// Only while active, with its Collider (if any) enabled, on a layer the UI camera casts to.</summary>
	public bool Click()
	{
		if (!gameObject.activeInHierarchy || IsPressed || (collider != null && !collider.enabled)) return false;
		foreach (var go in Engine.Active)
		{
			var cam = go.GetComponent<tk2dUICamera>();
			if (cam != null && (cam.raycastLayerMask & (1 << gameObject.layer)) == 0) return false;
		}
		IsPressed = true;
		OnDown?.Invoke();
		StartCoroutine(Release());
		return true;
	}

	System.Collections.IEnumerator Release()
	{
		yield return null;
		IsPressed = false;
		OnUp?.Invoke();
		Clicked();
		OnClick?.Invoke();
		OnRelease?.Invoke();
	}

	protected virtual void Clicked() { }
}

public class tk2dUIToggleButton : tk2dUIItem
{
	public bool IsOn;
	public event Action<tk2dUIToggleButton> OnToggle;

	protected override void Clicked() => Set(!IsOn);

	internal void Set(bool on)
	{
		IsOn = on;
		OnToggle?.Invoke(this);
	}
}

/// <summary>Radio group: clicking one of its toggles selects it and raises OnChange.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public tk2dUIToggleButton[] toggleBtns;
	public int SelectedIndex { get; private set; }
	public event Action<tk2dUIToggleButtonGroup> OnChange;

	void Awake()
	{
		for (int i = 0; i < toggleBtns.Length; i++)
		{
			int n = i;
			toggleBtns[i].OnToggle += t => Select(n);
		}
	}

	void Select(int index)
	{
		for (int i = 0; i < toggleBtns.Length; i++) toggleBtns[i].IsOn = i == index;
		if (SelectedIndex == index) return;
		SelectedIndex = index;
		OnChange?.Invoke(this);
	}
}
