// Stand-in for the Unity engine: Resources and the asset types it loads (TextAsset, Texture2D, Material, Shader, AudioClip).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> files = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static string Norm(string path) { return path.Replace('\\', '/').Replace("//", "/").Trim('/'); }
		internal static void ClearCache() { files.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A registered asset first, then a file under Engine.ResourcesFolder; for a component type, the component on a prefab root.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = Norm(path);
			Object a;
			if (Engine.assets.TryGetValue(path, out a) && a != null)
			{
				var r = Match(a, systemTypeInstance);
				if (r != null) return r;
			}
			foreach (var f in Candidates(path))
			{
				Object o;
				if (!files.TryGetValue(f, out o) || o == null) files[f] = o = LoadFile(f);
				var r = Match(o, systemTypeInstance);
				if (r != null) return r;
			}
			return null;
		}

		static Object Match(Object o, Type type)
		{
			if (o == null) return null;
			if (type.IsInstanceOfType(o)) return o;
			var go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		static IEnumerable<string> Candidates(string path)
		{
			var full = Path.Combine(Engine.ResourcesFolder, path);
			var dir = Path.GetDirectoryName(full);
			var stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) yield break;
			foreach (var f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)) yield return f;
		}

		static Object LoadFile(string file)
		{
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": o = new TextAsset(File.ReadAllBytes(file)); break;
				case ".png": o = Texture2D.FromPng(File.ReadAllBytes(file)); break;
				case ".wav": o = AudioClip.FromFile(File.ReadAllBytes(file)); break;
				// Files with any other extension load as nothing here, unlike Unity, which also
				// imports formats such as .bytes and .json as TextAsset, .jpg as Texture2D, and
				// .ogg or .mp3 as AudioClip.
				default: return null;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(data), true)) return r.ReadToEnd(); } }
	}

	public class Texture : Object
	{
		int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal static Texture2D FromPng(byte[] b)
		{
			bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[12] == (byte)'I' && b[13] == (byte)'H';
			// Only the width and height are read from the PNG header, and no pixels are kept;
			// input that is not a PNG gives a 0 by 0 texture, unlike Unity, which decodes the
			// image.
			return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(0, 0);
		}
		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader here, created on first use, unlike Unity, where Shader.Find
			// returns null for a shader it cannot find.
			if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; color = source.color; shader = source.shader; mainTexture = source.mainTexture;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		internal static AudioClip FromFile(byte[] b)
		{
			var c = new AudioClip();
			// RIFF/WAVE: byte rate at 28, then the "data" chunk's size gives the length.
			if (b.Length >= 44 && b[0] == 'R' && b[8] == 'W')
			{
				int rate = BitConverter.ToInt32(b, 28);
				for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
					if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') { if (rate > 0) c.length = BitConverter.ToInt32(b, i + 4) / (float)rate; break; }
			}
			return c;
		}
	}

	public class ScriptableObject : Object { }
}
