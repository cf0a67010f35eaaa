/*
 * Static helpers for Unity objects: destroying every object in a list and emptying it, merging
 * sprites into one texture, building a transparent texture, finding a named child's SpriteRenderer
 * with logged failures, and coroutines that enable an object or a text after a delay.
 * CombineSprites draws onto a texture made by CreateEmptyTexture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tools
{
    public class UnityUtils
    {
        public static void DestroyAllObjectsInList(List<GameObject> objectList)
        {
            foreach (GameObject nxtObj in objectList)
            {
                GameObject.Destroy(nxtObj);
            }

            // Unity carries out the destruction at the end of the frame, but the list is cleared
            // right away so it keeps no references to the destroyed objects.
            objectList.Clear();
        }

        public static void DestroyAllObjectsInList(List<Transform> transformList)
        {
            foreach (Transform nxtTransform in transformList)
            {
                GameObject.Destroy(nxtTransform.gameObject);
            }

            transformList.Clear();
        }

        /// <summary>
        /// 
        /// Used for combining cubes only for 2d
        /// 
        /// </summary>
        public static Sprite CombineSprites(Sprite[] spritesToCombine)
        {
            // The canvas is a fixed 984 by 852 pixels whatever the inputs. Each sprite is copied
            // starting at x = xPosition, skipping pixels equal to transparent white, so later
            // sprites paint over earlier ones where they overlap. The returned sprite has a
            // bottom-left pivot and 246 pixels per unit.
            int xPosition = 0;
            int width = 328 * 3; // for cube face and ring
            int height = 284 * 3; // for cube face and ring
            Texture2D combinedTexture = CreateEmptyTexture(width, height);
            Color emptyColor = new Color(1f, 1f, 1f, 0f);

            // iterate through each sprite combining them into one
            for (int i = 0; i < spritesToCombine.Length; i++)
            {
                for (int y = 0; y < combinedTexture.height; y++)
                {
                    for (int x = 0; x < (spritesToCombine[i].texture).width; x++)
                    {
                        // Rows beyond a sprite's own height are skipped while the outer loop still
                        // walks the whole canvas height.
                        if (y < spritesToCombine[i].texture.height)
                        {
                            Color source = spritesToCombine[i].texture.GetPixel(x, y);
                            if (source != emptyColor)
                            {
                                combinedTexture.SetPixel(x + xPosition, y, source);
                            }
                        }
                    }
                }

                combinedTexture.Apply();
                // The offset advances by half a sprite width, so sprites overlap: two
                // 328-pixel-wide sprites start at x 0 and x 164.
                xPosition += spritesToCombine[i].texture.width / 2; // hotfix for z fighting between layers
            }

            // create a sprite to return
            return Sprite.Create(
                combinedTexture,
                new Rect(0f, 0f, combinedTexture.width, combinedTexture.height),
                new Vector2(0f, 0f),
                246f);
        }

        public static Texture2D CreateEmptyTexture(int width, int height)
        {
            // RGBA32 without mipmaps; every pixel is set to Color.clear (transparent black) and
            // applied, so the texture starts fully empty.
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false);

            Color[] pixels = new Color[tex.width * tex.height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.clear;
            }

            // Set pixel colors
            tex.SetPixels(pixels);

            // Apply all colors set with SetPixels
            tex.Apply();

            return tex;
        }

        /// <summary>
        /// 
        /// Use for finding prefab render under cube to change colors.
        /// 
        /// </summary>
        public static SpriteRenderer GetRendererFromChildObject(GameObject parent, string childName)
        {
            // Transform.Find looks up a direct child by name, or a slash-separated path. Both
            // failure cases log an error and return null, so callers must check for null.
            Transform childTransform = parent.transform.Find(childName);
            if (childTransform == null)
            {
                Debug.LogError(string.Format("No child found with name {0} for parent {1}", childName, parent.name));
                return null;
            }

            SpriteRenderer renderer = childTransform.GetComponent<SpriteRenderer>();
            if (renderer == null)
            {
                Debug.LogError(string.Format("Child {0} for parent {1} does not have a sprite renderer component attached", childName, parent.name));
                return null;
            }

            return renderer;
        }

        public static IEnumerator EnableGameObjectAfterDelay(GameObject gameObj, float delay)
        {
            // As a coroutine this runs only when passed to StartCoroutine, and WaitForSeconds uses
            // scaled time, so the wait does not end while Time.timeScale is 0.
            yield return new WaitForSeconds(delay);

            gameObj.SetActive(true);
        }

        public static IEnumerator EnableTextAfterDelay(Text txt, float delay)
        {
            yield return new WaitForSeconds(delay);

            txt.enabled = true;
        }
    }
}
