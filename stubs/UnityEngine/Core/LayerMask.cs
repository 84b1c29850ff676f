// Stand-in for the Unity engine's LayerMask: a bit mask of layers, and the layer names. Layer 0 is
// "Default"; the host registers the others (e.g. "Obstacle", "Border") with SetLayerName.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		private int mask;

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

		/// <summary>The host's way to name a layer (0 to 31).</summary>
		public static void SetLayerName(int layer, string name)
		{
			if (layer != 0)
				names[layer] = name;
		}

		/// <summary>Forgets the registered names (Engine.Reset); 0 stays "Default".</summary>
		internal static void ClearNames() { names.Clear(); }

		/// <summary>The layer with that name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layerName == "Default")
				return 0;
			foreach (KeyValuePair<int, string> n in names)
				if (n.Value == layerName)
					return n.Key;
			return -1;
		}

		/// <summary>The layer's name, or "" when it has none.</summary>
		public static string LayerToName(int layer)
		{
			if (layer == 0)
				return "Default";
			return names.TryGetValue(layer, out string n) ? n : "";
		}
	}
}
