using Assets.Scripts.Gameplay;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gameplay.CubeScripts
{
    // Used to represent a cube inside the world, contains info about cube base and triangles
    public class CubeInfo
    {
        public CubeInfo()
        {
        }

        /// <summary>
        /// position of the cube on grid
        /// </summary>
        public Vector2 cubeBaseGridPosition { get; set; }

        /// <summary>
        /// grid positions of triangles
        /// </summary>
        public List<Vector2> trianglePositions { get; set; }

        /// <summary>
        /// triangle types of triangles
        /// </summary>
        public List<Triangle.TriangleBaseType> triangleTypes { get; set; }
    }
}
