// Stand-in for the game engine (not part of the game): there is no renderer and no sound device.
// Materials, textures, meshes, cameras, particles and audio keep the values the scripts give them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }
	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			// Any name gives a shader in this stub: an unknown name creates a new shader and keeps
			// it under that name. Unity's Shader.Find returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public sealed class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.ARGB32;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// Every pixel reads as white in this stub, unlike Unity, which returns the colour stored
		/// in the texture at that point.
		/// </summary>
		public Color GetPixel(int x, int y) => Color.white;
	}

	public sealed class Material : Object
	{
		public Shader shader = Shader.Find("Diffuse");
		public Color color = Color.white;
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetTexture(string property, Texture tex) => textures[property] = tex;
		public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;

		internal Material Copy()
		{
			Material m = new Material { name = name, shader = shader, color = color };
			foreach (var kv in textures) m.textures[kv.Key] = kv.Value;
			return m;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		Material mat;

		public Material material { get => mat ??= new Material { name = name }; set => mat = value; }

		internal override Component CloneFor(GameObject owner)
		{
			Renderer r = (Renderer)base.CloneFor(owner);
			r.mat = mat?.Copy();
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = Bounds.FromMinMax(min, max);
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone() };
			m.RecalculateBounds();
			return m;
		}

		/// <summary>A unit cube: four corners on each face, with that face's normal.</summary>
		internal static Mesh Cube()
		{
			var v = new List<Vector3>();
			var n = new List<Vector3>();
			Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward, -Vector3.right, -Vector3.up, -Vector3.forward };
			foreach (Vector3 a in axes)
			{
				Vector3 u = Math.Abs(a.y) > 0 ? Vector3.right : Vector3.up;
				Vector3 w = Vector3.Cross(a, u);
				foreach (var (s, t) in new[] { (-1, -1), (-1, 1), (1, 1), (1, -1) })
				{
					v.Add((a + u * s + w * t) * 0.5f);
					n.Add(a);
				}
			}
			Mesh m = new Mesh { name = "Cube", vertices = v.ToArray(), normals = n.ToArray() };
			m.RecalculateBounds();
			return m;
		}

		/// <summary>A sphere of diameter 1: rings of points, each with its outward normal.</summary>
		internal static Mesh Sphere()
		{
			var v = new List<Vector3>();
			for (int i = 0; i <= 8; i++)
				for (int j = 0; j < 12; j++)
				{
					double th = Math.PI * i / 8, ph = 2 * Math.PI * j / 12;
					v.Add(new Vector3((float)(Math.Sin(th) * Math.Cos(ph)), (float)Math.Cos(th), (float)(Math.Sin(th) * Math.Sin(ph))));
				}
			Mesh m = new Mesh { name = "Sphere", normals = v.ToArray(), vertices = v.Select(p => p * 0.5f).ToArray() };
			m.RecalculateBounds();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool own;

		/// <summary>The object's own copy of its mesh, made on first use.</summary>
		public Mesh mesh
		{
			get { if (!own && shared != null) { shared = shared.Copy(); own = true; } return shared; }
			set { shared = value; own = true; }
		}

		public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }

		internal override Component CloneFor(GameObject owner)
		{
			MeshFilter f = (MeshFilter)base.CloneFor(owner);
			f.own = false;
			return f;
		}
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f, fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Driver.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.camera is Camera c && c.enabled) return c;
				return null;
			}
		}

		/// <summary>The ray from the camera through a screen point (y counted from the bottom).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			float dx = (p.x / Screen.width * 2f - 1f) * t * aspect;
			float dy = (p.y / Screen.height * 2f - 1f) * t;
			return new Ray(transform.position, transform.rotation * new Vector3(dx, dy, 1f));
		}
	}

	public class Skybox : Behaviour
	{
		public Material material = new Material { name = "Skybox" };
	}

	public class GUITexture : Behaviour
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, useWorldSpace = true, enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 localVelocity;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public bool doesAnimateColor = true;
		public float sizeGrow, damping = 1f;
		public Vector3 force;

		internal override Component CloneFor(GameObject owner)
		{
			ParticleAnimator a = (ParticleAnimator)base.CloneFor(owner);
			a.colorAnimation = (Color[])colorAnimation.Clone();
			return a;
		}
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize = 0.25f;
	}

	public sealed class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, isPlaying;

		/// <summary>There is no sound device: playing marks the source as playing and logs the clip.</summary>
		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying) Console.WriteLine("AudioSource.Play " + clip.name);
		}
	}

	public sealed class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Loads src/Resources/&lt;path&gt;.txt, .png or .wav from beside the build output.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(root + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(root + ".txt") };
			if (File.Exists(root + ".png"))
			{
				byte[] b = File.ReadAllBytes(root + ".png");
				int W(int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
				return new Texture2D(W(16), W(20)) { name = path, format = b[25] == 6 ? TextureFormat.ARGB32 : TextureFormat.RGB24 };
			}
			if (File.Exists(root + ".wav"))
			{
				byte[] b = File.ReadAllBytes(root + ".wav");
				int byteRate = BitConverter.ToInt32(b, 28);
				return new AudioClip { name = path, length = byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0f };
			}
			return null;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}
}
