/*
 * Test scene script that finds four scene objects named Triangle1 to Triangle4, stitches their
 * triangle sprite into one texture at their grid positions and shows the result on the object
 * named MergedSprite. CreateSpriteFromAttachedTriangles turns each world position into a grid
 * row/column and shifts them so the smallest becomes zero. It then calls DrawTrianlgeOnSprite once
 * per triangle to copy pixels onto one shared texture. Start also packs the triangles'
 * origin-shifted positions into a single int bitmask and logs each step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class Test_SpriteMerger : MonoBehaviour
    {
        public Sprite triangleSprite;
        public Sprite triangleInvertedSprite;

        // Use this for initialization
        void Start()
        {
            GameObject tri1 = GameObject.Find("Triangle1");
            GameObject tri2 = GameObject.Find("Triangle2");
            GameObject tri3 = GameObject.Find("Triangle3");
            GameObject tri4 = GameObject.Find("Triangle4");

            List<GameObject> mergingGameObjects = new List<GameObject> { tri1, tri2, tri3, tri4 };            
            Sprite combinedSprite = CreateSpriteFromAttachedTriangles(mergingGameObjects);

            List<Vector2> mergingTrianglePositions = new List<Vector2>();
            foreach (GameObject go in mergingGameObjects)
            {
                mergingTrianglePositions.Add(go.transform.position);
            }
            List<Vector2> translatedTrianglePositions = Tools.TriangleUtils.TranslateTrianglePositionsToOrigin(mergingTrianglePositions);
            int encodedTrianglePositions = 0;
            foreach (Vector2 tri in translatedTrianglePositions)
            {
                // + binds tighter than <<, so the bit index is x + y*5, treating positions as
                // cells of a five-wide grid; a triangle at (2,1) sets bit 7, value 128. Duplicate
                // positions set the same bit, and an x of 5 or more lands in the next row's bits.
                int encodedPosition = (1 << (int)tri.x + (int)tri.y * 5);
                encodedTrianglePositions |= encodedPosition;
                Debug.Log(string.Format("Tri Position {0} encodes to {1}.  Full Encoded Positions = {2}", tri.ToString(), encodedPosition, encodedTrianglePositions));
            }
        
            GameObject.Find("MergedSprite").GetComponent<SpriteRenderer>().sprite = combinedSprite;
        }

        /// <summary>
        /// Given a list of triangles, it creates a new sprite with the triangles stitched together in their appropriate row/col positions
        /// WARNING: This will only work if all the game objects are correctly positioned!
        /// </summary>
        /// <param name="triangles">GameObjects to create the sprite from</param>
        /// <returns>The newly created sprite</returns>
        public Sprite CreateSpriteFromAttachedTriangles(List<GameObject> triangles)
        {
            List<Vector2> rowColPositions = new List<Vector2>();
            // Starting at int.MaxValue lets the first triangle always lower both minimums; they
            // are only used as offsets subtracted from each position.
            int firstRowNumber = int.MaxValue;
            int firstColNumber = int.MaxValue;
            //Get all row/col values
            foreach (GameObject triangle in triangles)
            {
                Vector2 gridPosition = Tools.GameGridUtils.ConvertWorldToGridCoord(triangle.transform.position);
                if (gridPosition.x < firstRowNumber)
                    firstRowNumber = (int)gridPosition.x;
                if (gridPosition.y < firstColNumber)
                    firstColNumber = (int)gridPosition.y;
                rowColPositions.Add(new Vector2(gridPosition.x, gridPosition.y));
            }

            // Sized as the single texture times the triangle count in both directions; four 64x64
            // triangles give a 256x256 texture.
            Texture2D newSpriteTexture = Tools.UnityUtils.CreateEmptyTexture(triangleSprite.texture.width * triangles.Count, triangleSprite.texture.height * triangles.Count);
            foreach (Vector2 positionVec in rowColPositions)
            {
                // Subtracting the minimums puts the lowest triangle at row 0, column 0, the
                // texture's bottom-left, since texture y grows upward.
                DrawTrianlgeOnSprite((int)positionVec.y - firstColNumber, (int)positionVec.x - firstRowNumber, newSpriteTexture);
            }
            // Pivot (0,0) anchors the sprite at its bottom-left corner; 246 is passed as pixels
            // per unit.
            return Sprite.Create(newSpriteTexture, new Rect(0, 0, newSpriteTexture.width, newSpriteTexture.height), new Vector2(0, 0), 246);
        }

        /// <summary>
        /// Changes the texture to draw the triangle at the desired row/col position
        /// </summary>
        /// <param name="row">Will effect vertical placement</param>
        /// <param name="column">Will effect horizontal placement</param>
        /// <param name="textureToUpdate">The texture to draw on</param>
        private void DrawTrianlgeOnSprite(int row, int column, Texture2D textureToUpdate)
        {
            Color textureColor = new Color(1, 1, 1, 0);

            // Columns advance by half a texture width so neighbouring triangles overlap and
            // interlock; column 3 on a 64-pixel-wide texture starts at x 96. Rows advance by a
            // full height.
            int columnOffset = column * triangleSprite.texture.width / 2;
            int rowOffset = row * triangleSprite.texture.height;

            Sprite spriteToUse = triangleSprite;

            // Cells with odd row+column get the triangle flipped, alternating upright and
            // inverted: (0,0) upright, (0,1) and (1,0) flipped, (1,1) upright.
            bool useInvertedSprite = ((column + row) % 2 == 0) ? false : true;
            
            for (int y = 0; y < spriteToUse.texture.height; y++)
            {
                for (int x = 0; x < spriteToUse.texture.width; x++)
                {
                    Color color;
                    if (!useInvertedSprite)
                    {
                        color = spriteToUse.texture.GetPixel(x, y);
                    }
                    else
                    {
                        // Reading source row height-1-y mirrors the image top to bottom.
                        color = spriteToUse.texture.GetPixel(x, spriteToUse.texture.height - 1 - y);
                    }
                        
                    // Only pixels exactly equal to transparent white are skipped, so a neighbour
                    // already drawn is not overwritten by this triangle's blank corners; any other
                    // colour is written.
                    if (color != textureColor)
                        textureToUpdate.SetPixel(x+ columnOffset, y + rowOffset, color);
                }
            }
            // Apply pushes the SetPixel changes to the GPU; it runs once per triangle, after all
            // of its pixels.
            textureToUpdate.Apply();
        }
    }
}
