// Stand-in for Unity's rendering types (Unity engine): Renderer, MeshRenderer, LineRenderer, Material, Shader, Texture,
// Texture2D, RenderTexture, Sprite, ParticleSystem, Animator, Light, Terrain, LightmapSettings, QualitySettings, Cursor,
// Gizmos and WWW. Nothing is drawn: they hold the values the code sets and reads; art is a named placeholder of a size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		[SerializeField] Material[] m_Materials = new Material[0];

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material[] materials
		{
			// Unity copies the materials for this renderer when this is read; this stub returns
			// the shared ones, so changes reach every user.
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material material
		{
			// This returns the shared material; Unity would copy it for this renderer.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public float startWidth = 1f;
		public float endWidth = 1f;
		[SerializeField] List<Vector3> m_Positions = new List<Vector3>();

		/// <summary>Setting it keeps the first positions and adds zero vectors or drops the rest.</summary>
		public int positionCount
		{
			get { return m_Positions.Count; }
			set
			{
				int count = Math.Max(0, value);
				if (count < m_Positions.Count)
					m_Positions.RemoveRange(count, m_Positions.Count - count);
				while (m_Positions.Count < count)
					m_Positions.Add(Vector3.zero);
			}
		}

		public Vector3 GetPosition(int index)
		{
			return index >= 0 && index < m_Positions.Count ? m_Positions[index] : Vector3.zero;
		}

		/// <summary>Sets the first min(positionCount, positions.Length) positions, as Unity does.</summary>
		public void SetPositions(Vector3[] positions)
		{
			for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
				m_Positions[i] = positions[i];
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			name = shader != null ? shader.name : "";
		}
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>Takes the size from PNG or JPEG data (no pixels are kept); false when the data is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
				return false;
			m_Width = w;
			m_Height = h;
			return true;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null)
				return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			// JPEG: walk the segments up to a start-of-frame marker (C0..CF except C4, C8, CC)
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF)
					return false;
				int marker = d[i + 1];
				int length = (d[i + 2] << 8) | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (d[i + 5] << 8) | d[i + 6];
					width = (d[i + 7] << 8) | d[i + 8];
					return true;
				}
				i += 2 + length;
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public int antiAliasing = 1;

		/// <summary>The render target that is current (only stored).</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public bool Create()
		{
			// This stub always returns true and allocates nothing; Unity creates the GPU resource
			// here.
			return true;
		}
	}

	public class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;

		public Texture2D texture
		{
			get { return m_Texture; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The rect and pivot are ignored here; Unity takes the sprite's area and pivot from
			// them.
			return new Sprite { m_Texture = texture };
		}

		/// <summary>Stand-in only: a blank sprite of the given name and size (missing art).</summary>
		public static Sprite Placeholder(string name, int width, int height)
		{
			Texture2D texture = new Texture2D(width, height) { name = name };
			Sprite sprite = Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		[SerializeField] float m_SimulationSpeed = 1f;
		[NonSerialized] bool playing;

		/// <summary>The main module: a handle whose setters write through to the particle system, as in Unity.</summary>
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float simulationSpeed
			{
				get { return system.m_SimulationSpeed; }
				set { system.m_SimulationSpeed = value; }
			}
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.playing = false;
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		void OnEnable()
		{
			if (playOnAwake)
				playing = true;
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
	}

	public class Light : Behaviour
	{
	}

	public class Terrain : Behaviour
	{
	}

	public sealed class LightmapData
	{
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static float shadowDistance { get; set; } = 150f;
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		/// <summary>Stand-in only: the texture set last (null is the system cursor).</summary>
		public static Texture2D CurrentTexture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			// The hotspot and mode are ignored and only the texture is kept; Unity applies all
			// three.
			CurrentTexture = texture;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	/// <summary>Loads a local file:// URL (or a plain path) or downloads an http(s) URL (System.Net.Http) at once; error tells a
	/// failure as Unity's does (the status line for an HTTP error status).</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		byte[] data;

		public WWW(string url)
		{
			this.url = url;
			string path = LocalPath(url);
			if (path != null && File.Exists(path))
				data = File.ReadAllBytes(path);
			else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
				Download();
			else
				error = "Cannot connect to destination host";
		}

		void Download()
		{
			try
			{
				// This blocks until the response arrives or 30 seconds pass; Unity's WWW loads in
				// the background.
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
				{
					data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		static string LocalPath(string url)
		{
			if (string.IsNullOrEmpty(url))
				return null;
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return url.Contains("://") ? null : url;
			string path = url.Substring(7);
			if (path.Length > 2 && path[0] == '/' && path[2] == ':')
				path = path.Substring(1);
			return File.Exists(path) ? path : Uri.UnescapeDataString(path);
		}

		public string url { get; private set; }

		public override bool keepWaiting
		{
			get { return false; }
		}

		public string error { get; private set; }

		/// <summary>As in Unity, a new texture each time: of the image's size, null when nothing came (no connection, no file or
		/// disposed), and Unity's 8x8 question-mark image when the data is no PNG or JPEG (e.g. an HTTP error page).</summary>
		public Texture2D texture
		{
			get
			{
				if (data == null)
					return null;
				Texture2D result = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url ?? "") };
				return result.LoadImage(data) ? result : new Texture2D(8, 8) { name = "?" };
			}
		}

		/// <summary>Drops what was loaded (Unity's releases its native download).</summary>
		public void Dispose()
		{
			data = null;
		}
	}
}
