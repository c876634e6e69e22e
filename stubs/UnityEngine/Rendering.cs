// A stand-in for the game engine: textures (real pixels through System.Drawing), meshes, renderers,
// camera and audio. Nothing is drawn or played; the renderers and sources only hold their data.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Texture : Object
	{
		internal int w;
		internal int h;

		public int width { get { return w; } }
		public int height { get { return h; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	// Pixels are kept as 32-bit ARGB, row 0 at the bottom as the engine counts them; a new texture is
	// the engine's grey, allocated only when first read or written.
	public class Texture2D : Texture
	{
		int[] argb;
		static readonly Color Fill = new Color(0.804f, 0.804f, 0.804f, 1f);

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}

		/// <summary>
		/// The format and mip chain are ignored: pixels are always kept as 32-bit ARGB with no mip
		/// levels, whereas Unity honours both.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		int[] Pixels()
		{
			if (argb == null)
			{
				argb = new int[w * h];
				int c = ToArgb(Fill);
				for (int i = 0; i < argb.Length; i++)
				{
					argb[i] = c;
				}
			}
			return argb;
		}

		static int ToArgb(Color c)
		{
			return (Byte(c.a) << 24) | (Byte(c.r) << 16) | (Byte(c.g) << 8) | Byte(c.b);
		}

		static int Byte(float f)
		{
			return (int)Math.Round(Mathf.Clamp(f, 0f, 1f) * 255f);
		}

		static Color FromArgb(int v)
		{
			return new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f, ((v >> 24) & 255) / 255f);
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Mathf.Clamp(x, 0, w - 1);
				y = Mathf.Clamp(y, 0, h - 1);
			}
			else
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			return y * w + x;
		}

		public Color GetPixel(int x, int y)
		{
			return FromArgb(Pixels()[Index(x, y)]);
		}

		public void SetPixel(int x, int y, Color color)
		{
			Pixels()[Index(x, y)] = ToArgb(color);
		}

		// A block of pixels, row by row from the bottom.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
			{
				throw new ArgumentException("Texture rectangle is out of bounds");
			}
			int[] p = Pixels();
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = FromArgb(p[(y + j) * w + x + i]);
				}
			}
			return result;
		}

		// Decodes PNG or JPG data and takes its size; false when the data is no image.
		public bool LoadImage(byte[] data)
		{
			try
			{
				using (MemoryStream ms = new MemoryStream(data))
				using (Bitmap bmp = new Bitmap(ms))
				{
					int bw = bmp.Width, bh = bmp.Height;
					int[] p = new int[bw * bh];
					BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bw, bh), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					try
					{
						for (int row = 0; row < bh; row++)
						{
							Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)row * bd.Stride), p, (bh - 1 - row) * bw, bw);
						}
					}
					finally
					{
						bmp.UnlockBits(bd);
					}
					w = bw;
					h = bh;
					argb = p;
				}
				return true;
			}
			catch (ArgumentException)
			{
				// A failed load leaves size and pixels as they were; Unity instead turns the
				// texture into a small question-mark image.
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			int[] p = Pixels();
			using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
			{
				BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				try
				{
					for (int row = 0; row < h; row++)
					{
						Marshal.Copy(p, (h - 1 - row) * w, new IntPtr(bd.Scan0.ToInt64() + (long)row * bd.Stride), w);
					}
				}
				finally
				{
					bmp.UnlockBits(bd);
				}
				using (MemoryStream ms = new MemoryStream())
				{
					bmp.Save(ms, ImageFormat.Png);
					return ms.ToArray();
				}
			}
		}
	}

	// Nothing reads a sprite's image back: it holds none.
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite();
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material()
		{
		}

		/// <summary>
		/// Only the name and main texture are copied; Unity's copy constructor takes the shader and
		/// all other properties as well.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
		}
	}

	// The array properties hand out copies, as the engine does.
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		int[] triangleArray = new int[0];
		Vector3[] normalArray = new Vector3[0];

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = (Vector2[])value.Clone(); } }
		/// <summary>
		/// No index is checked against the vertex count; Unity logs an error when a triangle points
		/// past the vertices.
		/// </summary>
		public int[] triangles { get { return (int[])triangleArray.Clone(); } set { triangleArray = (int[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }

		public void Clear()
		{
			vertexArray = new Vector3[0];
			uvArray = new Vector2[0];
			triangleArray = new int[0];
			normalArray = new Vector3[0];
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.vertexArray = vertexArray;
			m.uvArray = uvArray;
			m.triangleArray = triangleArray;
			m.normalArray = normalArray;
			return m;
		}

		// Stand-in only: a quad of the given size centred on the origin, uv 0..1, for prefabs.
		public static Mesh Quad(float width, float height)
		{
			Mesh m = new Mesh();
			float x = width / 2f, y = height / 2f;
			m.vertices = new[] { new Vector3(-x, -y, 0f), new Vector3(x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f) };
			m.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
			m.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			m.normals = new[] { new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f) };
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh meshData;
		bool ownMesh;

		// The first read after Instantiate makes this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!ownMesh && meshData != null)
				{
					meshData = meshData.Copy();
					ownMesh = true;
				}
				return meshData;
			}
			set
			{
				meshData = value;
				ownMesh = true;
			}
		}

		internal override void OnCloned()
		{
			ownMesh = false;
		}
	}

	public class Renderer : Component
	{
		Material materialData;
		bool ownMaterial;

		public bool enabled = true;

		// The first read after Instantiate makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownMaterial && materialData != null)
				{
					// The copy keeps the source's name, whereas Unity names its per-renderer copy
					// with " (Instance)" added.
					materialData = new Material(materialData);
					ownMaterial = true;
				}
				return materialData;
			}
			set
			{
				materialData = value;
				ownMaterial = true;
			}
		}

		internal override void OnCloned()
		{
			ownMaterial = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public bool useWorldSpace = true;

		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			points[index] = position;
		}

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			points = (Vector3[])points.Clone();
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Font : Object
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// Fixed to the stub's 1920 by 1080 screen; Unity gives the camera's real pixel size.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		static Camera cached;

		// The live enabled camera whose GameObject has the tag "MainCamera".
		public static Camera main
		{
			get
			{
				if (IsMain(cached))
				{
					return cached;
				}
				cached = null;
				foreach (Component c in Host.LiveComponents())
				{
					if (IsMain(c as Camera))
					{
						cached = (Camera)c;
						break;
					}
				}
				return cached;
			}
		}

		static bool IsMain(Camera cam)
		{
			return !IsNull(cam) && cam.enabled && cam.gameObject.live && !cam.gameObject.dying && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera";
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always zero in this stub; Unity gives the clip's real duration in seconds.
		/// </summary>
		internal float length { get { return 0f; } }
	}

	// Plays nothing: a clip "plays" for its length (0 for the stand-in's empty clips).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && Time.time < startTime + clip.length; }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Pause()
		{
			playing = false;
		}
	}
}
