// Stand-in for the Unity engine's rendering assets and components: Texture/Texture2D (real pixel
// arrays, PNG through StbImageSharp/StbImageWriteSharp), Sprite, Shader, Material, Renderer,
// MeshRenderer, Light, TextMesh, TextAsset and Resources (files in a Resources folder beside the
// program). Nothing is drawn, so ReadPixels finds nothing on the screen and leaves the pixels as
// they are.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int _width, _height;

		internal Texture() { }

		public int width { get { return _width; } }
		public int height { get { return _height; } }
	}

	/// <summary>Holds width*height colours, row 0 at the bottom as in the engine. Only mip level 0 is kept.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat _format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			if (width <= 0 || height <= 0) throw new ArgumentException("Texture size must be positive: " + width + "x" + height);
			_width = width;
			_height = height;
			_format = textureFormat;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get { return _format; } }

		/// <summary>Coordinates outside the texture repeat, the engine's default wrap mode.</summary>
		public Color GetPixel(int x, int y) {
			x %= _width;
			if (x < 0) x += _width;
			y %= _height;
			if (y < 0) y += _height;
			return pixels[y * _width + x];
		}

		public Color[] GetPixels(int miplevel = 0) {
			checkMip(miplevel);
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors, int miplevel = 0) {
			checkMip(miplevel);
			if (colors == null) throw new ArgumentNullException("colors");
			if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		static void checkMip(int miplevel) {
			if (miplevel != 0) throw new ArgumentException("Only mip level 0 is kept by this stand-in, not " + miplevel);
		}

		/// <summary>Copies what the renderer has drawn in source: nothing here, so the pixels stay as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

		/// <summary>Nothing to upload: the pixels are the texture.</summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		/// <summary>PNG rows run top-down, so the bottom row is written last.</summary>
		public byte[] EncodeToPNG() {
			bool alpha = _format != TextureFormat.RGB24;
			int comps = alpha ? 4 : 3;
			byte[] data = new byte[_width * _height * comps];
			for (int y = 0; y < _height; y++) {
				int row = (_height - 1 - y) * _width;
				for (int x = 0; x < _width; x++) {
					Color c = pixels[y * _width + x];
					int i = (row + x) * comps;
					data[i] = toByte(c.r);
					data[i + 1] = toByte(c.g);
					data[i + 2] = toByte(c.b);
					if (alpha) data[i + 3] = toByte(c.a);
				}
			}
			using (MemoryStream stream = new MemoryStream()) {
				StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
				writer.WritePng(data, _width, _height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		/// <summary>Takes the size and pixels of PNG or JPG data (PNG as ARGB32, JPG as RGB24); false and unchanged on other data.</summary>
		public bool LoadImage(byte[] data) {
			if (data == null) return false;
			bool png = data.Length >= 8 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			bool jpg = data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
			if (!png && !jpg) return false;
			StbImageSharp.ImageResult image;
			try {
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception) {
				return false;
			}
			if (image == null || image.Width <= 0 || image.Height <= 0) return false;
			Color[] loaded = new Color[image.Width * image.Height];
			for (int y = 0; y < image.Height; y++) {
				int row = (image.Height - 1 - y) * image.Width;
				for (int x = 0; x < image.Width; x++) {
					int i = (row + x) * 4;
					loaded[y * image.Width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			}
			_width = image.Width;
			_height = image.Height;
			pixels = loaded;
			_format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			return true;
		}

		static byte toByte(float v) {
			return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
		}
	}

	public class Sprite : Object
	{
		Texture2D _texture;

		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite._texture = texture;
			return sprite;
		}

		public Texture2D texture { get { return _texture; } }
	}

	/// <summary>No shader programs exist here: a shader is its name, one object per name.</summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name) {
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || !shader) {
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	/// <summary>Holds the property values set on it; it has a property once a value is set.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal Shader shader;
		/// <summary>The renderer this material is an instance of, once a renderer's material getter made it.</summary>
		internal Renderer owner;

		public Material(Shader shader) {
			this.shader = shader;
			if (shader != null) name = shader.name;
		}

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in source.offsets) offsets[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Vector2 mainTextureOffset { get { return getOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public Color GetColor(string name) {
			Color c;
			return colors.TryGetValue(name, out c) ? c : default(Color);
		}

		public void SetColor(string name, Color color) { colors[name] = color; }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

		Vector2 getOffset(string name) {
			Vector2 v;
			return offsets.TryGetValue(name, out v) ? v : default(Vector2);
		}

		public bool HasProperty(string name) { return colors.ContainsKey(name) || offsets.ContainsKey(name); }
	}

	/// <summary>Its own enabled flag (a Renderer is no Behaviour). Reading material(s) makes this renderer's own instances of the assigned materials, as the engine does.</summary>
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material material {
			get {
				if (_materials.Length == 0) return null;
				instance(0);
				return _materials[0];
			}
			set {
				if (_materials.Length == 0) _materials = new Material[1];
				_materials[0] = value;
			}
		}

		public Material[] materials {
			get {
				for (int i = 0; i < _materials.Length; i++) instance(i);
				return (Material[])_materials.Clone();
			}
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		void instance(int i) {
			Material m = _materials[i];
			if (m == null || m.owner == this) return;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			_materials[i] = copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class TextAsset : Object
	{
		readonly string _text;

		public TextAsset(string text) { _text = text; }

		public string text { get { return _text; } }
	}

	/// <summary>Assets are files in the Resources folder beside the program: NAME.png a Texture2D, NAME.txt a TextAsset. A path loads once; later loads return the same object.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object cached;
			if (loaded.TryGetValue(path, out cached) && cached) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string assetName = Path.GetFileName(path);
			Object asset = null;
			if (File.Exists(file + ".png")) {
				Texture2D texture = new Texture2D(2, 2);
				if (texture.LoadImage(File.ReadAllBytes(file + ".png"))) asset = texture;
			}
			else if (File.Exists(file + ".txt")) {
				asset = new TextAsset(File.ReadAllText(file + ".txt"));
			}
			if (asset == null) return null;
			asset.name = assetName;
			loaded[path] = asset;
			return asset;
		}
	}
}
