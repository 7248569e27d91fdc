// Stand-in for Unity's engine: the project settings that Unity keeps in its assets (script execution
// order, layer names), filled by the start program.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ProjectSettings
    {
        // Type -> order: lower runs first, unlisted types are 0; a base type's entry covers its subclasses.
        public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        public static readonly string[] layerNames = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };
    }

    public struct LayerMask
    {
        int mask_;

        public int value { get { return mask_; } set { mask_ = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mask_; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask_ = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(ProjectSettings.layerNames, layerName);
        }
    }
}
