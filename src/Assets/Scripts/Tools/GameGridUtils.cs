using UnityEngine;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Tools
{
    public static class GameGridUtils
    {

        /// <summary>
        /// @Param position is a tuple containing the x and y position of the target grid coordinate
        /// </summary>
        public static Vector2 ConvertGridCoordToWorld(Vector2 position)
        {
            return ConvertGridCoordToWorld((int)position.x, (int)position.y);
        }

        /// <summary>
        /// Conversion method for AStarTile implementation to translate from grid coordinates to world coordinates
        /// </summary>
        public static Vector2 ConvertGridCoordToWorld(float x, float y)
        {
            return ConvertGridCoordToWorld((int)x, (int)y);
        }

        /// <summary>
        /// Converts an integer grid coordinate to its world position on the scene
        /// </summary>
        /// <returns>Returns vector with world position for coordinates</returns>
        public static Vector2 ConvertGridCoordToWorld(int x, int y)
        {
            float offSetX = 0;
            float offSetY = 0;

            if ((x + y) % 2 == 0)
            { //Up
                return new Vector3(x * Constants.TRIANGLE_WIDTH - offSetX, y * Constants.TRIANGLE_HEIGHT - offSetY);
            }
            else
            { //Down
                float newX = (x * Constants.TRIANGLE_WIDTH - offSetX);
                float newY = (y * Constants.TRIANGLE_HEIGHT - offSetY) + 18.432f;
                return new Vector3(newX, newY);
            }
        }

        /// <summary>
        /// Converts an integer grid coordinate to its world position on the scene.  This object is modified for use
        /// for the preview game grid, by shifting up by 1/3 * the triangle height
        /// </summary>
        /// <returns>Returns vector with world position for coordinates</returns>
        public static Vector2 ConvertGridCoorToWorldSpriteCenter(int x, int y)
        {
            Vector2 pos = new Vector2(x * Constants.TRIANGLE_WIDTH, y * Constants.TRIANGLE_HEIGHT);
            pos.y = pos.y + 9.256075f;
            return pos;
        }

        //This function returns the world position to place the center of a texture that is aligned
        //Such that the center of the sprite matches up with the grid cell
        public static Vector2 ConvertGridCoorToWorldSlashAlign(int x, int y)
        {
            float spriteSize = 64f;
            bool isTriPointingDown = (x + y) % 2 != 0;
            Vector2 worldPos = ConvertGridCoorToWorldSpriteCenter(x, y);
            Vector2 offSet = new Vector2(spriteSize / -8f, spriteSize / -4f);

            //We don't need to adjust the position of the texture if the pivot point is on the bottom left
            //If the pivot point is in the center, we should move the offset up so that it matches up with
            //The right place for a triangle with its base on the top as oppose to down on the bottom
            if (isTriPointingDown)
                offSet = offSet * -1;

            worldPos = new Vector2(worldPos.x + offSet.x, worldPos.y + offSet.y);
            return worldPos;
        }


        public static Vector2 ConvertGridCoorToWorldBackSlashAlign(int x, int y)
        {
            float spriteSize = 64f;
            bool isTriPointingDown = (x + y) % 2 != 0;
            Vector2 worldPos = ConvertGridCoorToWorldSpriteCenter(x, y);
            Vector2 offSet = new Vector2(spriteSize / 8f, spriteSize / -4f);

            //We don't need to adjust the position of the texture if the pivot point is on the bottom left
            //If the pivot point is in the center, we should move the offset up so that it matches up with
            //The right place for a triangle with its base on the top as oppose to down on the bottom
            if (isTriPointingDown)
                offSet = offSet * -1;

            worldPos = new Vector2(worldPos.x + offSet.x, worldPos.y + offSet.y);
            return worldPos;
        }


        public static Vector2 ConvertWorldToGridCoord(Vector2 worldCoord)
        {
            float offSetX = 0;
            float offSetY = 0;
           
            int x = Mathf.RoundToInt((worldCoord.x + offSetX) / Constants.TRIANGLE_WIDTH);
            int y = Mathf.RoundToInt((worldCoord.y + offSetY) / Constants.TRIANGLE_HEIGHT);
            return new Vector2(x, y);
        }

        public static Quaternion GetRotationForGridCoord(int x, int y)
        {
            Vector3 rotationAngle = new Vector3(0,0,1);
            if ((x + y) % 2 != 0) //Down
                return Quaternion.AngleAxis(180, rotationAngle);
            else //Up
                return Quaternion.AngleAxis(0, rotationAngle);
        }

    }
}
