/*
 * Stand-in for Unity's LayerMask: a bit mask of layers, convertible to and
 * from int, and the lookup from layer name to layer number (Unity's
 * built-in layers plus the game's own, from 8 on).
 */
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // Layer number for a layer name, or -1 when there is no such layer.
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Corners": return 8;
                case "Triangles": return 9;
                case "Fixed": return 10;
                case "StickyEdges": return 11;
                case "TouchTriangles": return 12;
                case "Cubes": return 13;
                case "CubeSides": return 14;
                case "EchoObjects": return 15;
                default: return -1;
            }
        }
    }
}
