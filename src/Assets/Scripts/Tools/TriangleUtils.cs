using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;

namespace Assets.Scripts.Tools
{
    public class TriangleUtils
    {
        #region Particle
        public static void ChangeParticleSystemColor(GameObject triangle, Color color)
        {
            List<ParticleSystem> particleList = GetParticleSystemsForTriangleEdges(triangle);
            for (int i = 0; i < particleList.Count; i++)
            {
                ParticleSystem.MainModule main = particleList[i].main;
                main.startColor = color;
            }
        }

        public static List<ParticleSystem> GetParticleSystemsForTriangleEdges(GameObject triangle)
        {
            List<ParticleSystem> particleSystemList = new List<ParticleSystem>();

            foreach (Transform child in triangle.transform)
            {
                if (child.gameObject.tag.Equals(Constants.TAG_STICKY_EDGE))
                {
                    foreach (Transform edgeChild in child)
                    {
                        if (edgeChild.gameObject.tag.Equals(Constants.TAG_EDGE_PARTICLE_SYSTEM))
                        {
                            ParticleSystem particleSys = edgeChild.gameObject.GetComponent<ParticleSystem>();
                            if (particleSys != null)
                                particleSystemList.Add(particleSys);
                        }
                    }
                }
            }

            return particleSystemList;

        }
        #endregion

        #region Attached
        /// <summary>
        /// Go up to parents until we hit top level parent - which will be the triangleParent gameObject
        /// When we hit this parent, return the previous parent object, which should be the sticky parent
        /// If no sticky parent is found, then the childObject is not part of a sticky group and we return null
        /// @childObject - Object to get attached parent object for 
        /// </summary>
        public static Transform GetTopmostParent(GameObject childObject)
        {
            Transform nextParent = childObject.transform.parent;
            Transform topParentObject = null;

            int i = 0;
            while (nextParent.gameObject.name != Constants.GAMEPLAY_TRIANGLES_PARENT)
            {
                topParentObject = nextParent;
                nextParent = topParentObject.parent;

                i++;
            }

            return topParentObject;
        }

        public static bool AreTrianglesAttached(GameObject firstTri, GameObject secondTri)
        {
            Transform firstParnetObj = GetTopmostParent(firstTri);
            Transform secondParentObj = GetTopmostParent(secondTri);

            if (firstParnetObj == null && secondParentObj == null)
                return false;

            if (firstParnetObj == secondParentObj)
                return true;

            return false;
        }

        public static List<GameObject> GetAllAttachedTriangles(GameObject triangle)
        {
            Transform topmostParent = GetTopmostParent(triangle);

            if (topmostParent == null)
            {
                throw new ArgumentException("Triangle passed to method does not have a sticky parent object.  " + triangle.name);
            }

            return GetChildTrianglesRecur(topmostParent.gameObject);
        }

        public static List<GameObject> GetAllAttachedTriangles(Transform parent)
        {
            return GetChildTrianglesRecur(parent.gameObject);
        }

        //Recursive function.  Searches down through list of all children until it hits a gameObject with the TAG_TRIANGLE
        private static List<GameObject> GetChildTrianglesRecur(GameObject parent)
        {
            List<GameObject> triangleChildren = new List<GameObject>();
            foreach (Transform child in parent.transform)
            {
                if (child.gameObject.layer == LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) ||
                    child.gameObject.layer == LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
                {
                    triangleChildren.Add(child.gameObject);
                }
                else if (child.gameObject.tag == Constants.TAG_STICKY_PARENT)
                {
                    triangleChildren.AddRange(GetChildTrianglesRecur(child.gameObject));
                }
            }


            return triangleChildren;
        }

        public static void DisableOverlappingCircles(GameObject parentObject)
        { 
            
            List<GameObject> triList = GetChildTrianglesRecur(parentObject);
            List<Transform> circleTransforms = new List<Transform>();

            foreach (GameObject tri in triList)
            {
                foreach (Transform child in tri.transform)
                {
                    if (child.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER))
                    {
                        circleTransforms.Add(child);
                        child.gameObject.SetActive(true);
                    }
                }
            }

            //Loop through until i == 0 in order to chcek if when overlapping a circle first, if both circles are disabled
            //If the first circle overlaps the second and we disable the first, then the second circle might stay enabled
            //If I instead go through the list in reverse, if both circle would be enabled again, the second circle would still be disabled
            //Therefore we should be gauranteed to end with only one of the overlapping circles being enabled
            for (int i = circleTransforms.Count; i > 0; i--)
            {
                Transform triCircle = circleTransforms.ElementAt(i - 1);
                Collider2D[] hitColliders = Physics2D.OverlapPointAll(triCircle.position, 1 << LayerMask.NameToLayer(Constants.CORNER_LAYER));

                //Relying on the parent object being set to true
                if (hitColliders.Length > 1)
                {
                    //Should only count colliders that exist within the list circleTransforms
                    Transform parent = GetTopmostParent(triCircle.gameObject);
                    if (parent != null && !parent.name.Equals(Constants.GAMEPLAY_TRIANGLES_PARENT))
                    {
                        int count = hitColliders.Where(c =>
                            circleTransforms.Contains(c.gameObject.transform)
                        ).ToList().Count();

                        if (count > 1)
                        {
                            Debug.Log("Deactivating corner");
                            triCircle.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        #region HighLights

        public static Sprite CreateSpriteFromAttachedTriangles(List<GameObject> triangles, Sprite triangleSprite, Sprite blankSprite)
        {

            List<Vector2> triGridCoords = new List<Vector2>();
            Texture2D textureToUpdate = new Texture2D(blankSprite.texture.width, blankSprite.texture.height, TextureFormat.RGBA32, false);
            textureToUpdate.SetPixels(blankSprite.texture.GetPixels());
            int minX = int.MaxValue;
            int minY = int.MaxValue;

            //For each triangle I need to convert its position to grid coordinates.  I then need to find the minimum grid coordinates
            //I then need to shift all of my grid coordinates down by the step difference so they begin at the origin coordinates, as they were originally
            //Once all of my grid coordinates are at their original place - I can convert back to world coordinates to draw the individual triangles
            foreach (GameObject tri in triangles)
            {
                Vector2 triGridCoord = GameGridUtils.ConvertWorldToGridCoord(tri.transform.position);
                if (triGridCoord.x < minX)
                    minX = (int)triGridCoord.x;

                if (triGridCoord.y < minY)
                    minY = (int)triGridCoord.y;

                triGridCoords.Add(new Vector2(triGridCoord.x, triGridCoord.y));
            }

            foreach (Vector2 triGridCoord in triGridCoords)
            {
                DrawTrianlgeOnSprite((int)triGridCoord.y - minY, (int)triGridCoord.x - minX, textureToUpdate, triangleSprite);
            }

            textureToUpdate.Apply();
            return Sprite.Create(textureToUpdate, new Rect(0, 0, textureToUpdate.width, textureToUpdate.height), new Vector2(0, 0), 246f);
        }

        private static void DrawTrianlgeOnSprite(int row, int column, Texture2D textureToUpdate, Sprite triangleSprite)
        {
            //Calculate the pixel x offset as well as the pixel y offset
            int offSetX = (column * triangleSprite.texture.width) / 2;
            int offSetY = row * triangleSprite.texture.height;

            Color[] triPixels = triangleSprite.texture.GetPixels();
            //Need to apply these pixles to the triangle taking into account row, column, and texture size
            textureToUpdate.SetPixels(offSetX, offSetY, triangleSprite.texture.width, triangleSprite.texture.height, triPixels);
        }
        #endregion

        #endregion

        #region Attached Fixed
        public static List<Vector2> TranslateTrianglePositionsToOrigin(List<Vector2> triPositions)
        {
            List<Vector2> translatedTriPos = new List<Vector2>();

            int minX = int.MaxValue;
            int minY = int.MaxValue;
            //For each triangle I need to convert its position to grid coordinates.  I then need to find the minimum grid coordinates
            //I then need to shift all of my grid coordinates down by the step difference so they begin at the origin coordinates, as they were originally
            foreach (Vector2 triPos in triPositions)
            {
                Vector2 triGridCoord = GameGridUtils.ConvertWorldToGridCoord(triPos);
                if (triGridCoord.x < minX)
                    minX = (int)triGridCoord.x;

                if (triGridCoord.y < minY)
                    minY = (int)triGridCoord.y;

                
            }

            foreach (Vector2 triPos in triPositions)
            {
                Vector2 triGridCoord = GameGridUtils.ConvertWorldToGridCoord(triPos);
                translatedTriPos.Add(new Vector2(triGridCoord.x - minX, triGridCoord.y - minY));
            }

            return translatedTriPos;
        }
      
        public static int EncodeGridCoordinatesToInt(List<Vector2> gridCoords)
        {
            int encodedPos = 0;
            int numColumns = 5;

            foreach (Vector2 pos in gridCoords)
            {
                int newPos = (1 << (int)pos.x + (int)pos.y * numColumns);
                encodedPos = encodedPos | newPos;
                Debug.Log(String.Format("Tri Position {0} encodes to {1}.  Full Encoded Positions = {2}", pos.ToString(), newPos, encodedPos));
            }
            return encodedPos;
        }

        #region Highlights
            public static void ApplySpriteForAttachedTriangles(List<GameObject> attachedTriangles)
        {
            GameObject bottomLeftTri = GetBottomLeftmostTriangle(attachedTriangles);
            List<Vector2> gridPositions = ConvertPositionsToGrid(attachedTriangles);

            Transform topmostParent = GetTopmostParent(bottomLeftTri);
            Transform attachedCenter = topmostParent.Find(Constants.ATTACHED_CENTER_NAME);
            Transform attachedSpriteTrans = attachedCenter.Find(Constants.ATTACHED_IMG_NAME);
            Transform attachedBorderSpriteTrans = attachedCenter.Find(Constants.ATTACHED_BORDER_IMG_NAME);
            attachedSpriteTrans.rotation = Quaternion.identity;
            Vector2 botLeftPos = GameGridUtils.ConvertWorldToGridCoord(bottomLeftTri.transform.position);

            Sprite attachedSprite = GameplayController.GPC.GetSpriteForAttachedTriangles(attachedTriangles.Count);
            Sprite attachedBorderSprite = GameplayController.GPC.GetBorderSpriteForAttachedTriangles(attachedTriangles.Count);
            SpriteRenderer attachedSpriteRend = attachedSpriteTrans.gameObject.GetComponent<SpriteRenderer>();
            SpriteRenderer attachedBorderSpriteRend = attachedBorderSpriteTrans.GetComponent<SpriteRenderer>();
            attachedSpriteRend.sprite = attachedSprite;
            attachedSpriteRend.color = Constants.Colors.Attached;
            attachedBorderSpriteRend.sprite = attachedBorderSprite;
            attachedBorderSpriteRend.color = Constants.Colors.Attached;

            bool isUpSideDown = ((botLeftPos.x + botLeftPos.y) % 2 == 1);
            attachedSpriteRend.flipX = false;
            attachedSpriteRend.flipY = false;

            if (attachedTriangles.Count == 2)
            {
                if (gridPositions.Contains(new Vector2(botLeftPos.x, botLeftPos.y + 1)))
                {
                    attachedSpriteTrans.rotation = Quaternion.AngleAxis(60, Vector3.forward);
                }
                else if (isUpSideDown)
                {
                    attachedSpriteRend.flipY = true;
                }
            }
            else if (attachedTriangles.Count == 3)
            {
                if (isUpSideDown)
                {
                    if (gridPositions.Contains(new Vector2(botLeftPos.x, botLeftPos.y + 1)) &&
                        gridPositions.Contains(new Vector2(botLeftPos.x + 1, botLeftPos.y + 1)))
                    {
                        attachedSpriteTrans.rotation = Quaternion.AngleAxis(60, Vector3.forward);
                    }
                    else if (gridPositions.Contains(new Vector2(botLeftPos.x, botLeftPos.y + 1)) && gridPositions.Contains(new Vector2(botLeftPos.x - 1, botLeftPos.y + 1)))
                    {
                        attachedSpriteTrans.rotation = Quaternion.AngleAxis(120, Vector3.forward);
                        attachedSpriteRend.flipY = true;
                    }
                    else if (gridPositions.Contains(new Vector2(botLeftPos.x + 1, botLeftPos.y)) && gridPositions.Contains(new Vector2(botLeftPos.x, botLeftPos.y + 1)))
                    {
                        attachedSpriteTrans.rotation = Quaternion.AngleAxis(120, Vector3.forward);
                        attachedSpriteRend.flipX = true;
                    }
                    else
                    {
                        attachedSpriteRend.flipY = true;
                    }

                }
                else
                {
                    if (gridPositions.Contains(new Vector2(botLeftPos.x + 1, botLeftPos.y)) && gridPositions.Contains(new Vector2(botLeftPos.x + 1, botLeftPos.y + 1)))
                    {
                        attachedSpriteTrans.rotation = Quaternion.AngleAxis(60, Vector3.forward);
                        attachedSpriteRend.flipY = true;
                    }
                }

            }

            attachedBorderSpriteTrans.rotation = attachedSpriteTrans.rotation;
            attachedBorderSpriteRend.flipX = attachedSpriteRend.flipX;
            attachedBorderSpriteRend.flipY = attachedSpriteRend.flipY;
            
        }

    
        private static List<Vector2> ConvertPositionsToGrid(List<GameObject> gameObjects)
        {
            List<Vector2> gridPositions = new List<Vector2>();

            foreach (GameObject go in gameObjects)
            {
                gridPositions.Add(GameGridUtils.ConvertWorldToGridCoord(go.transform.position));
            }

            return gridPositions;
        }
        #endregion

        public static GameObject GetBottomLeftmostTriangle(List<GameObject> attachedTriangles)
        {
            List<Vector2> gridPositions = new List<Vector2>();
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            GameObject botLeft = null;

            foreach (GameObject go in attachedTriangles)
            {
                Vector2 triangleCoords = GameGridUtils.ConvertWorldToGridCoord(go.transform.position);
                gridPositions.Add(triangleCoords);
                if (minY > triangleCoords.y)
                {
                    minX = (int)triangleCoords.x;
                    minY = (int)triangleCoords.y;
                    botLeft = go;
                }
                else if (minY == triangleCoords.y && minX > triangleCoords.x)
                {
                    minX = (int)triangleCoords.x;
                    botLeft = go;
                    
                }
            }

            return botLeft;
        }

        /// <summary>
        /// Returns boolean signifying if the target child triangle (not the parents) are attached to the fixed triangle before it was moved
        /// </summary>
        public static bool IsObjectAttachedToFixed(GameObject childObject)
        {
            GameObject fixedTri = FindAttachedTriangleOfType(childObject, Constants.FIXED_TRI_NAME_PREFIX);
            return fixedTri != null;
        }

        public static GameObject FindAttachedMerryGo(GameObject childObject)
        {
            return FindAttachedTriangleOfType(childObject, Constants.MERRY_GO_NAME_PREFIX);
        }

        //Returns object attached of specific triangle type
        //For Fixed Triangle - only want to check whether or not a fixed tri has moved
        //For Merry Go Round - Want to check if it is attached to a merry go round at all
        private static GameObject FindAttachedTriangleOfType(GameObject childObject, string typePrefix)
        {
            Transform topmostParent = GetTopmostParent(childObject);

            if (topmostParent == null)
            {
                return null;
            }

            List<GameObject> triangles = GetAllAttachedTriangles(childObject);

            if (typePrefix.Equals(Constants.FIXED_TRI_NAME_PREFIX))
            {
                for (int i = 0; i < triangles.Count; i++)
                {
                    MoveBombTriangleScript ts = triangles[i].GetComponent<MoveBombTriangleScript>();
                    if (ts != null && ts.MovesRemaining == 0)
                    {
                        return triangles[i];
                    }
                }
            }

            for (int i = 0; i < triangles.Count; i++)
            {
                TriangleType ts = triangles[i].GetComponent<TriangleType>();
                if (ts != null)
                {
                    
                    if (ts.ToString().Contains(typePrefix))
                    {
                        return triangles[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns is childObject is attached to more than 1 MerryGoRound
        /// This would cause the object to be stuck, as there is currently no way to solve the positiioning
        /// Due to how the positioning works.
        /// </summary>
        public static bool IsObjectAttachedToMultipleMerryGo(GameObject childObject)
        {
            Transform topmostParent = GetTopmostParent(childObject);

            if (topmostParent == null)
            {
                return false;
            }

            int numOfAttachedMerryGos = 0;
            List<GameObject> triangles = GetAllAttachedTriangles(childObject);
            foreach (GameObject tri in triangles)
            {
                TriangleType ts = tri.GetComponent<TriangleType>();
                if (ts != null && ts.ToString().Contains(Constants.MERRY_GO_NAME_PREFIX))
                {
                    numOfAttachedMerryGos++;
                }
            }

            return numOfAttachedMerryGos > 1;   
        }
        #endregion

        #region DiamondFunctions

        public static List<GameObject> SortDiamondForSlide(List<GameObject> diamond)
        {
            Vector2 gridPos = GameGridUtils.ConvertWorldToGridCoord(diamond[0].transform.position);
            if (GameplayState.GPS.Graph.IsFlipped((int)gridPos.x, (int)gridPos.y))
            {
                GameObject savedGo = diamond[0];
                diamond[0] = diamond[1];
                diamond[1] = savedGo;
            }

            return diamond;
        }

        #endregion

        #region startingTriangleInLevel
        public static bool IsTriangleMoveBomb(GameObject triangle)
        {
            Triangle.TRIANGLETYPES type = triangle.GetComponent<TriangleType>().type;
            return type >= Triangle.TRIANGLETYPES.MoveBomb1 && type <= Triangle.TRIANGLETYPES.MoveBomb4;
        }
        #endregion

    }
}
