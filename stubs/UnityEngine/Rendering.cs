// Stand-in for the Unity engine (UnityEngine), which can't be had here: cameras, renderers, meshes, materials, textures, particles and movies as plain data; nothing is drawn.
using System;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking straight down (-Y): screen x follows world x, screen y follows world z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>First enabled camera tagged "MainCamera", else the first camera at all.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in GameObject.LiveActive())
				{
					foreach (Camera c in go.GetComponents<Camera>())
					{
						if (c.enabled && go.tag == "MainCamera")
							return c;
						if (first == null)
							first = c;
					}
				}
				return first;
			}
		}

		float PixelsPerUnit { get { return rect.height * Screen.height / (2f * orthographicSize); } }

		Vector2 ScreenCenter
		{
			get { return new Vector2((rect.x + rect.width * 0.5f) * Screen.width, (rect.y + rect.height * 0.5f) * Screen.height); }
		}

		/// <summary>Pixel position of a world point; z is its depth below the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			Vector2 c = ScreenCenter;
			float ppu = PixelsPerUnit;
			return new Vector3(c.x + (position.x - cam.x) * ppu, c.y + (position.z - cam.z) * ppu, cam.y - position.y);
		}

		/// <summary>A ray straight down from the world point under the pixel, on the camera's height.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 cam = transform.position;
			Vector2 c = ScreenCenter;
			float ppu = PixelsPerUnit;
			return new Ray(new Vector3(cam.x + (position.x - c.x) / ppu, cam.y, cam.z + (position.y - c.y) / ppu), Vector3.down);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; private set; }
		public int height { get; private set; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null)
				name = shader.name;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Emits nothing; playing lasts duration seconds of scaled time unless it loops.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
	}

	public enum FullScreenMovieControlMode { CancelOnInput, Hidden }

	/// <summary>Movies are not shown: playing one prints "movie PATH" and returns at once.</summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Engine.Print("movie " + path);
			return true;
		}
	}
}
