// Stand-in for UnityEngine.LayerMask (engine layers): the built-in layer names, and the project's own layer
// names (kept in the project's settings, which are not here) numbered from 8 in the order first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		/// <summary>-1 for an empty name or when all 32 layers are taken.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (_layers)
			{
				int index = _layers.IndexOf(layerName);
				if (index < 0 && _layers.Count < 32)
				{
					_layers.Add(layerName);
					index = _layers.Count - 1;
				}
				return index;
			}
		}
	}
}
