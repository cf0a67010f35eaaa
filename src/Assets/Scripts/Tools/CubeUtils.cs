/*
 * Converts cube positions between 2D grid coordinates and 3D world space, and finds a cube's
 * triangle model or face child by name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;

namespace Assets.Scripts.Tools
{
    public class CubeUtils
    {
        /**
		 *  It gets a list of cube positions in 2D space and returns a new list in the 3D space
		 */
        public static List<Vector3> Convert2DCubesTo3D(List<Vector2> cube2Dpos, int boardSize)
        {
            // Works on a copy, so the caller's list is left as it was; cubes are taken from the
            // end, so the output is in reverse input order, and every cube gets height 0.
            List<Vector3> cubes3Dpos = new List<Vector3>();
            List<Vector2> cube2Dleft = new List<Vector2>();
            cube2Dleft.AddRange(cube2Dpos);

            while (cube2Dleft.Count > 0)
            {
                int height = 0; // cubes are 1 big, changing height gives 3D look over 2D projection
                Vector2 cubePosition = cube2Dleft.Last();
                cube2Dleft.RemoveAt(cube2Dleft.Count - 1);
                cubes3Dpos.Add(Convert2DCoordTo3D(cubePosition, height, boardSize));
            }

            return cubes3Dpos;
        }

        public static Vector3 Convert2DCoordTo3D(Vector2 position, int height, int boardSize)
        {
            // Example with boardSize 4, halfCubeWidth 1 and position (1, 2): (4, 0, 2) * 2 gives
            // (8, 0, 4), then x = 8 - 1 - 1 - 2 = 4, giving (4, 0, 4). Only the base vector is
            // scaled by halfCubeWidth; the subtracted x, 1 and y are not.
            Vector3 newPos = new Vector3(boardSize, height, boardSize - position.y) * 2 * CubeController.halfCubeWidth;
            newPos.x = newPos.x - position.x - 1 - position.y;
            return newPos;
        }

        public static Vector2 Convert3DCoordTo2D(Vector3 position, int boardSize)
        {
            // Undoes Convert2DCoordTo3D when halfCubeWidth is 1: from (4, 0, 4) with boardSize 4,
            // offsetted is 8, y = (8 - 4) / 2 = 2 and x = 8 - 4 - 1 - 2 = 1.
            float offsetted = 2 * boardSize * CubeController.halfCubeWidth;
            float yPos = (offsetted - position.z) / 2;
            float xPos = offsetted - position.x - 1 - yPos;

            return new Vector2(xPos, yPos);
        }

        public static GameObject FindTriangleModel(GameObject cube, int index)
        {
            // Find the correct triangle to work with
            foreach (Transform child in cube.transform)
            {
                // The name match ignores case; the first child named prefix plus index is
                // returned, and null means there is no such child.
                if (child.gameObject.name.Equals(Constants.TRIANGLE_MODEL_NORMAL_NAME + index, StringComparison.OrdinalIgnoreCase))
                {
                    return child.gameObject;
                }
            }

            return null;
        }

        public static GameObject FindCubeFace(GameObject cube, int index)
        {
            // the whole cube is 1 in width + 1 for each face
            foreach (Transform child in cube.transform)
            {
                // Two triangle indexes share one face: indexes 1 and 2 give face 1, and 3 and 4
                // give face 2.
                int faceNum = (int)Mathf.Ceil(index / 2.0f);
                if (child.gameObject.name.Equals(Constants.CUBE_FACE_NAME_PREFIX + faceNum, StringComparison.OrdinalIgnoreCase))
                {
                    return child.gameObject;
                }
            }

            Debug.LogError("Unable to find cube face for index " + index + " from cube " + cube.name);
            return null;
        }
    }
}
