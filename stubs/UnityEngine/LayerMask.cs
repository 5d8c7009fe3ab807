// Stand-in for the Unity engine: LayerMask and the project's layer table (the engine's built-in layers
// plus the layers the scripts name).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Index = layer number; empty entries are unused layers.
		private static readonly string[] s_LayerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Player", "AIPlayer", "Ghost", "HUD", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < s_LayerNames.Length; i++)
			{
				if (s_LayerNames[i] == layerName) return i;
			}
			return -1;
		}
	}
}
