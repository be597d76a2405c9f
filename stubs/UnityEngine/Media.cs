// Stand-in for the engine's audio, cameras and renderers. Nothing is heard or drawn: a camera is an
// orthographic rectangle around its position, and a Renderer marks what it can see.
namespace UnityEngine
{
	public class AudioClip
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Camera : MonoBehaviour
	{
		public float orthographicSize = 450;
		public float aspect = 16f / 9f;

		internal bool Sees(Vector3 p)
		{
			var c = transform.position;
			return System.Math.Abs(p.x - c.x) <= orthographicSize * aspect && System.Math.Abs(p.y - c.y) <= orthographicSize;
		}
	}

	/// <summary>Whatever draws: an object with one gets OnBecameVisible and OnBecameInvisible.</summary>
	public class Renderer : MonoBehaviour { }
}
