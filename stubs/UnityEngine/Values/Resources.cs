// Stand-in for the Unity engine's Resources, TextAsset and Font: Load reads Resources/<path>.<any extension>
// beside the built assemblies as a TextAsset; GetBuiltinResource gives the built-in Font (with its Material).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> builtins = new Dictionary<string, Object>();

		/// <summary>A TextAsset from AppContext.BaseDirectory/Resources/path.* (e.g. .json, .txt, .bytes); null when missing.</summary>
		public static Object Load(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(folder))
				return null;
			string file = Directory.GetFiles(folder, name + ".*")
				.Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
				.OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault();
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
		}

		/// <summary>The engine's built-in asset of that name; here only fonts (one Font per name, with a Material).</summary>
		public static Object GetBuiltinResource(Type type, string path)
		{
			if (type != typeof(Font))
				return null;
			if (!builtins.TryGetValue(path, out Object font))
				builtins[path] = font = new Font(path) { material = new Material { name = "Font Material" } };
			return font;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public class Font : Object
	{
		public Material material { get; set; }

		public Font(string name) { this.name = name; }
	}
}
