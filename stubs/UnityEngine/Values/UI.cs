// Stand-in for the Unity engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text): nothing is
// drawn; text, font, size and material are kept as values.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		private Material assigned;
		private Material ownDefault;

		/// <summary>The material set, or else this graphic's own default material.</summary>
		public Material material
		{
			get { return assigned ?? (ownDefault = ownDefault ?? new Material { name = "Default UI Material" }); }
			set { assigned = value; }
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
	}
}
