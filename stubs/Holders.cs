// Stand-in for the Unity engine: cameras, sound, particles, meshes, text and pictures hold their state; nothing sounds or draws.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false once the
		/// clip has played.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component CopyTo(GameObject owner)
		{
			Renderer copy = (Renderer)base.CopyTo(owner);
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;

		internal override Component CopyTo(GameObject owner)
		{
			MeshFilter copy = (MeshFilter)base.CopyTo(owner);
			copy.mesh = new Mesh { vertices = mesh.vertices, uv = mesh.uv };
			return copy;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are dropped here; Unity's Texture2D keeps them.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class GUIStyle
	{
		public string name;
	}
}
