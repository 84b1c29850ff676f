// Stand-in for the Unity engine's Material, Renderer, MeshRenderer, SpriteRenderer, Sprite and TextMesh:
// nothing is drawn; colours, texts, materials and sorting are kept as values for the host and tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture { get; set; }

		public Material() { color = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (KeyValuePair<string, Color> c in source.colors)
				colors[c.Key] = c.Value;
		}

		/// <summary>The main colour, the "_Color" property.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
	}

	public class Renderer : Component
	{
		private Material instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		/// <summary>This renderer's own material: a copy of sharedMaterial made on first read, or the one set.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial != instance)
					sharedMaterial = instance = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Sprite : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float lineSpacing { get; set; } = 1f;
	}
}
