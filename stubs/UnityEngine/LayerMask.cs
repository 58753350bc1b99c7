// Stand-in for UnityEngine.LayerMask: layer bit masks; the project's layer names take free user layers as first named.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        private int mask;

        public static int NameToLayer(string layerName)
        {
            int index = layers.IndexOf(layerName);
            if (index >= 0) return index;
            if (layers.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
            layers.Add(layerName);
            return layers.Count - 1;
        }

        /// <summary>The layer's name; an unnamed or unknown layer gives an empty string, as Unity does.</summary>
        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < layers.Count ? layers[layer] ?? "" : "";
        }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }
}
