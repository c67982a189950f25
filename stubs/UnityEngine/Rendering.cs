// Stand-in of the Unity engine: renderers, sprites, textures, materials, text, animators, particles and audio.
// They hold what the game sets and reads; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color32[width * height];
		}
		/// <summary>Nothing is drawn here: the screen reads back blank (black, opaque).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(0, 0, 0, 255);
		}
		public void Apply() { }
		/// <summary>A real PNG of the texture (RGBA, 8 bits, zlib-compressed).</summary>
		public byte[] EncodeToPNG()
		{
			var ms = new System.IO.MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(ms, "IHDR", ihdr);
			var raw = new System.IO.MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { var p = m_Pixels[y * width + x]; raw.Write(new[] { p.r, p.g, p.b, p.a }); }
			}
			var z = new System.IO.MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}
		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head);
			s.Write(data);
			var crc = new byte[4];
			BE(crc, 0, Crc(head, 4, data));
			s.Write(crc);
		}
		static uint Crc(byte[] head, int from, byte[] data)
		{
			uint c = 0xFFFFFFFF;
			void Add(byte b) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			for (int i = from; i < head.Length; i++) Add(head[i]);
			foreach (var b in data) Add(b);
			return ~c;
		}
	}

	public sealed class Sprite : Object
	{
		public Rect textureRect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { textureRect = rect, name = texture?.name ?? "" };
		/// <summary>A blank sprite (missing art), by default 100 pixels square.</summary>
		internal static Sprite Blank(string name, float w = 100, float h = 100) =>
			new Sprite { name = name, textureRect = new Rect(0, 0, w == 0 ? 100 : w, h == 0 ? 100 : h) };
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Material;
		public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public float startWidth, endWidth;
		public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public sealed class Font : Object
	{
		public Material material;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1;
		public float lineSpacing = 1;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	/// <summary>No clips here: an animator has always ended its state (normalizedTime 1).</summary>
	public sealed class Animator : Behaviour
	{
		public float speed = 1;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = 1 };
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
	}

	public sealed class ParticleSystem : Component
	{
		public struct MainModule { public float duration; }
		public float duration = 1;
		public MainModule main => new MainModule { duration = duration };
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() { }
	}

	public sealed class AudioClip : Object
	{
		public float length => 1;
	}

	/// <summary>Reports what it plays: isPlaying holds from Play until Stop (a non-looping clip ends after its
	/// length).</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		float m_StartedAt = -1;
		bool m_Paused;
		public bool isPlaying => m_StartedAt >= 0 && !m_Paused && clip != null && (loop || Time.time - m_StartedAt < clip.length);
		public void Play() { m_StartedAt = Time.time; m_Paused = false; }
		public void Stop() { m_StartedAt = -1; m_Paused = false; }
		public void Pause() => m_Paused = true;
		public void UnPause() => m_Paused = false;
	}
}
