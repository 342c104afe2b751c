// Unity stand-in: what would draw. Nothing draws; these keep what the scripts set.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Image data is not decoded; the texture only records that it was given some.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material sharedMaterial;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
		public Mesh sharedMesh;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		public Vector3 extents
		{
			get { return size * 0.5f; }
			set { size = value * 2f; }
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10f;
		public bool orthographic = true;

		/// <summary>
		/// The object tagged MainCamera; a scene has one, so a blank camera stands for it.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject camera = GameObject.FindWithTag("MainCamera");
				if (camera == null)
				{
					camera = GameObject.Blank("Main Camera");
					camera.tag = "MainCamera";
				}
				return camera.GetComponent<Camera>();
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
